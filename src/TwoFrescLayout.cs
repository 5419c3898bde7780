/*
 * Dialog layout with a second fresco image, set by SetRightFresc.
 */
using UnityEngine; 
using UnityEngine.UI;

public class TwoFrescLayout : InformationLayout
{
    public Image SecondFresc;
}
