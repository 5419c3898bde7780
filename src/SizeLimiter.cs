/*
 * Each frame, caps the LayoutElement's preferred width at MaxWidth once the RectTransform grows
 * wider than it, and marks Limited. Reset clears that preference.
 */
using UnityEngine;
using UnityEngine.UI;

public class SizeLimiter : MonoBehaviour
{

    public bool Limited;
    public float MaxWidth;

    Text text;
    LayoutElement layoutElement;
    RectTransform rectTransform;

    // Use this for initialization
    void Start()
    {
        layoutElement = GetComponent<LayoutElement>();
        rectTransform = GetComponent<RectTransform>();
    }

    public void Reset()
    {
        if (layoutElement != null)
        {
            // A preferred width of −1 tells the layout system to ignore this property.
            layoutElement.preferredWidth = -1;
        }
    }

    public void Limit()
    {

        // A MaxWidth of zero or less turns the limit off.
        if (MaxWidth > 0)
        {
            if (rectTransform.sizeDelta.x > MaxWidth)
            {
                layoutElement.preferredWidth = MaxWidth;
                Limited = true;
            }
        }
    }

    void Update()
    {
        Limit();
    }
}
