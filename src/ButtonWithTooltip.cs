/*
 * Shows and hides a child TooltipView on pointer enter and exit, unless the tooltip has been
 * locked. LockTooltip and UnlockTooltip set the flag and pass the lock on to the tooltip itself,
 * so the order of these calls decides whether hovering still toggles it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A button whose tooltip, a TooltipView below it, shows while the pointer is over it, or all the
/// time while locked.
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonWithTooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// While true, pointer enter and exit leave the tooltip's visibility to the lock.
    /// </summary>
    private bool tooltipLocked;

    public bool IsDialogButton { get; set; }
    public bool UseSpecialTooltipLogic { get; set; }

    private TooltipView Tooltip
    {
        // Looked up on every access, inactive children included.
        get { return GetComponentInChildren<TooltipView>(true); }
    }

    public bool Interactable
    {
        get { return GetComponent<Button>().interactable; }
        set { GetComponent<Button>().interactable = value; }
    }

    public string TooltipText
    {
        get { return Tooltip.text; }
        set { Tooltip.text = value; }
    }

    public void LockTooltip()
    {
        tooltipLocked = true;
        Tooltip.Lock();
    }

    public void UnlockTooltip()
    {
        tooltipLocked = false;
        Tooltip.Unlock();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!tooltipLocked)
        {
            Tooltip.Show();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!tooltipLocked)
        {
            Tooltip.Hide();
        }
    }
}
