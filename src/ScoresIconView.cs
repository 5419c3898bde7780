/*
 * Shows a shared tooltip at this icon's position with TooltipText on hover, showing nothing when
 * the text is null or empty. Exit always hides the tooltip.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScoresIconView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public Image Icon;
    public TooltipView Tooltip;

    public string TooltipText;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(TooltipText != null && TooltipText != string.Empty)
        {

            Tooltip.transform.position = this.transform.position;
            Tooltip.text = TooltipText;

            Tooltip.ShowImmediately();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Tooltip.HideImmediately();
    }
}
