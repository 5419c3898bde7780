/*
 * Shows its tooltip while the pointer is over this object and hides it on exit.
 */
using UnityEngine;

public class CurrentBuildingDescription : MonoBehaviour {

    public TooltipView tooltip;

    void OnMouseEnter()
    {
        tooltip.ShowImmediately();
    }
    void OnMouseExit()
    {
        tooltip.HideImmediately();
    }
}
