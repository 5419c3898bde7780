/*
 * Shows the tooltip on hover and hides it on exit. A lock pins it open and hover is ignored until
 * unlock.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TooltipAffector : MonoBehaviour {

	public TooltipView Tooltip;
	/// <summary>
	/// Gates only the hover show. Locking still shows the tooltip.
	/// </summary>
	public bool Enabled = true;
	bool tooltipLoked = false;

	/// <summary>
	/// A repeated lock or unlock does nothing.
	/// </summary>
	public void SetLocked() {
		if (this.tooltipLoked) {return;}

		this.tooltipLoked = true;
		this.Tooltip.ShowImmediately();
	}
	
	public void SetUnlocked() {
		if (!this.tooltipLoked) { return; }
		
		this.tooltipLoked = false;
		this.Tooltip.HideImmediately();
	}

	void OnMouseEnter()
	{
		if (this.tooltipLoked) { return; }
		if (this.Enabled) {this.Tooltip.ShowImmediately();}
	}

	void OnMouseExit()
	{
		if (this.tooltipLoked) { return; }
		this.Tooltip.HideImmediately();
	}
}
