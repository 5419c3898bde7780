/*
 * Shows the localized string for a key on the sibling Text component, resolving it at Start and
 * again whenever Key is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour
{
    public string LocalizationKey;

    private Text label;

    public string Key
    {
        get
        {
            return LocalizationKey;
        }
        set
        {
            LocalizationKey = value;
            // Key may be set before Start runs, so the Text component is fetched lazily here.
            if (label == null)
            {
                label = GetComponent<Text>();
            }
            label.text = LocalizationManager.Get(LocalizationKey);
        }
    }

    // Use this for initialization
    void Start()
    {
        label = GetComponent<Text>();
        label.text = LocalizationManager.Get(LocalizationKey);
    }
}
