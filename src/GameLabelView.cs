/*
 * Drives a world-space label. Setting Text either writes the text into the TextMesh, with named
 * colors swapped for hex values, or, when an icon tag is present and icon_sprite is set, hides the
 * text and shows the tagged icon instead. The background is then scaled to fit whichever one is
 * visible.
 */
using UnityEngine;

public class GameLabelView : MonoBehaviour
{
    #region === Constants ====

    const string TAG_OPEN = "<icon=";
    const string TAG_CLOSE = "/>";

    #endregion

    #region === Inspector fields ====

    [SerializeField]
    GameObject label_background;
    [SerializeField]
    TextMesh label_mesh;
    [SerializeField]
    GameObject icon_sprite;

    #endregion


    private string ReplaceColors(string result)
    {
        if (result == null) { return result; }
        // Only the exact forms "<color=green>", "<color=red>" and "<color=blue>" are replaced;
        // other colors and closing tags pass unchanged.
        result = ChangeColor(result, "green", "#00ff00ff");
        result = ChangeColor(result, "red", "#ff3f3fff");
        result = ChangeColor(result, "blue", "#60b0f4ff");
        return result;
    }
    private string ChangeColor(string s, string old_color, string new_color)
    {
        return s.Replace(string.Format("<color={0}>", old_color), string.Format("<color={0}>", new_color));
    }

    #region === Properties ====

    public string Text
    {
        get
        {
            return label_mesh.text;
        }
        set
        {
            if (icon_sprite != null)
            {
                label_mesh.text = ReplaceColors(ProcessIconTag(value));
                // ProcessIconTag returns an empty string exactly when it switched to the icon, so
                // an empty text means the background must fit the icon.
                if (label_mesh.text.Equals(string.Empty))
                {
                    UpdateBackground(icon_sprite.GetComponent<SpriteRenderer>().bounds.size);
                }
                else
                {
                    UpdateBackground(label_mesh.GetComponent<MeshRenderer>().bounds.size);
                }
            }
            else
            {
                // Without icon_sprite, icon tags are not processed and remain in the text.
                label_mesh.text = ReplaceColors(value);
                UpdateBackground(label_mesh.GetComponent<MeshRenderer>().bounds.size);
            }
        }
    }

    string ProcessIconTag(string value)
    {
        if (value == null) { return value; }
        int i = value.IndexOf(TAG_OPEN);
        if (i >= 0)
        {
            int open_i = i + TAG_OPEN.Length;
            int close_i = value.IndexOf(TAG_CLOSE);
            // The id is the text between the first "<icon=" and the first "/>". For
            // "<icon=coin/>", this cuts from index 6 to index 10, giving "coin". Any text around
            // the tag is dropped.
            int cut_length = close_i - open_i;
            var id = value.Substring(open_i, cut_length);
            label_mesh.gameObject.SetActive(false);
            icon_sprite.SetActive(true);
            icon_sprite.GetComponent<SpriteRenderer>().sprite = TextIconProvider.GetIcon(id);
            return string.Empty;
        }
        else
        {
            label_mesh.gameObject.SetActive(true);
            icon_sprite.SetActive(false);
            return value;
        }
    }

    #endregion

    void UpdateBackground(Vector3 textbounds)
    {
        var bg_bounds = label_background.GetComponent<SpriteRenderer>().sprite.bounds.size;
        // Converts the sprite's size by this transform so that both sides of the ratio below are
        // in world units.
        bg_bounds = transform.TransformVector(bg_bounds);
        // Width gets a 10% margin but never drops below 0.5; height is 80% of the ratio. For
        // example, text 2.2 wide on a background 1 wide scales to 2.42, while text 0.3 wide gives
        // 0.33, which is raised to 0.5.
        var new_scale = new Vector3(Mathf.Max(1.1f * textbounds.x / bg_bounds.x, 0.5f), 0.8f * textbounds.y / bg_bounds.y, 1.0f);
        label_background.transform.localScale = new_scale;
    }
}
