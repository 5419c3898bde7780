using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label drawn over the background image of its object.
/// </summary>
public class TextWithBg : MonoBehaviour
{
    public Text Label;

    public string text
    {
        get { return Label.text; }
        set { Label.text = value; }
    }
}
