/*
 * Holds the references EventDialogController fills when building one dialog.
 */
using UnityEngine; 
using UnityEngine.UI;

public class InformationLayout : MonoBehaviour
{
    public Text Header;

    public IconsRichText Message;

    public Image Fresc;

    public GameObject ButtonsGroup;

    public GameEvent currentGameEvent;

    public bool Closed = false;
}
