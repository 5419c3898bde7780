using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rich text with &lt;icon=id/&gt; tags, shown by the Text on the same object.
/// </summary>
[RequireComponent(typeof(Text))]
public class IconsRichText : MonoBehaviour
{
    public Text textField
    {
        get { return GetComponent<Text>(); }
    }

    public string text
    {
        get { return textField.text; }
        set { textField.text = value; }
    }
}
