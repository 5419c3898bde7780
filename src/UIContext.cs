/*
 * Exposes a UIModel as observable HUD state. Each property reads straight from the wrapped model,
 * and each setter writes through and then calls NotifySubscribers, so views bound to this context
 * refresh. The properties fall into three groups: lock flags, tooltip texts, and flags for whether
 * a tooltip is locked. A setter notifies even when the value is unchanged, and every assignment
 * sends its own notification, so setting several properties in a row refreshes subscribers once
 * per assignment.
 */
using System;

public class UIContext : Context
{
	/// <summary>
	/// The model holds the stored values; this context keeps no copy of its own.
	/// </summary>
	private UIModel ui;

	/// <summary>
	/// Holds m itself, so changes made elsewhere to that model are read back here, though they
	/// notify nobody.
	/// </summary>
	public UIContext(UIModel m)
	{
		ui = m;
	}

	/// <summary>
	/// A localization key, not display text; ButtonsController puts it on the turn button's
	/// LocalizeText.
	/// </summary>
	public string TurnButtonKey {
		get {
			return ui.TurnButtonKey;
		}
		set {
			ui.TurnButtonKey = value;
			NotifySubscribers ();
		}
	}

	/// <summary>
	/// Lock flags, where true means disabled; ButtonsController inverts them into interactability.
	/// </summary>
	public bool TurnButtonLocked {
		get {
			return ui.TurnButtonLocked;
		}
		set {
			ui.TurnButtonLocked = value;
			NotifySubscribers ();
		}
	}

	public bool CityButtonLocked {
		get {
			return ui.CityButtonLocked;
		}

		set {
			ui.CityButtonLocked = value;
			NotifySubscribers ();
		}
	}

	/// <summary>
	/// BuildController also reads this flag to disable LookTo for buildings on Egypt cells.
	/// </summary>
	public bool EgyptButtonLocked {
		get {
			return ui.EgyptButtonLocked;
		}

		set {
			ui.EgyptButtonLocked = value;
			NotifySubscribers ();
		}
	}

	/// <summary>
	/// Read under this name by ButtonsController and by CultController, which hides its count label
	/// while the flag is set.
	/// </summary>
	public bool CultsButtonLoked {
		get {
			return ui.CultsButtonLoked;
		}

		set {
			ui.CultsButtonLoked = value;
			NotifySubscribers ();
		}
	}

	public bool TechsButtonLocked {
		get {
			return ui.TechsButtonLocked;
		}

		set {
			ui.TechsButtonLocked = value;
			NotifySubscribers ();
		}
	}

	/// <summary>
	/// BuildController hides its count of buildable buildings while this is set.
	/// </summary>
	public bool BuildingsButtonLocked {
		get {
			return ui.BuildingsButtonLocked;
		}

		set {
			ui.BuildingsButtonLocked = value;
			NotifySubscribers ();
		}
	}

	/// <summary>
	/// The worker creation and deletion locks follow the same write-then-notify pattern.
	/// </summary>
	public bool CreateWorkerLocked {
		get {
			return ui.CreateWorkerLocked;
		}

		set {
			ui.CreateWorkerLocked = value;
			NotifySubscribers ();
		}
	}

	public bool DeleteWorkerLocked {
		get {
			return ui.DeleteWorkerLocked;
		}

		set {
			ui.DeleteWorkerLocked = value;
			NotifySubscribers ();
		}
	}

	public bool MenuButtonLocked {
		get {
			return ui.MenuButtonLocked;
		}

		set {
			ui.MenuButtonLocked = value;
			NotifySubscribers ();
		}
	}

	/// <summary>
	/// Tooltip texts, which ButtonsController copies onto ButtonWithTooltip.TooltipText.
	/// </summary>
	public string TurnButtonTooltip {
		get {
			return ui.TurnButtonTooltip;
		}

		set {
			ui.TurnButtonTooltip = value;
			NotifySubscribers ();
		}
	}

	public string CityButtonTooltip {
		get {
			return ui.CityButtonTooltip;
		}

		set {
			ui.CityButtonTooltip = value;
			NotifySubscribers ();
		}
	}

	public string EgyptButtonTooltip {
		get {
			return ui.EgyptButtonTooltip;
		}

		set {
			ui.EgyptButtonTooltip = value;
			NotifySubscribers ();
		}
	}

	public string CultsButtonTooltip {
		get {
			return ui.CultsButtonTooltip;
		}

		set {
			ui.CultsButtonTooltip = value;
			NotifySubscribers ();
		}
	}

	public string TechsButtonTooltip {
		get {
			return ui.TechsButtonTooltip;
		}

		set {
			ui.TechsButtonTooltip = value;
			NotifySubscribers ();
		}
	}

	public string BuildingsButtonTooltip {
		get {
			return ui.BuildingsButtonTooltip;
		}

		set {
			ui.BuildingsButtonTooltip = value;
			NotifySubscribers ();
		}
	}

	public string MenuButtonTooltip {
		get {
			return ui.MenuButtonTooltip;
		}

		set {
			ui.MenuButtonTooltip = value;
			NotifySubscribers ();
		}
	}

	public string CreateWorkerTooltip {
		get {
			return ui.CreateWorkerTooltip;
		}

		set {
			ui.CreateWorkerTooltip = value;
			NotifySubscribers ();
		}
	}

	public string DeleteWorkerTooltip {
		get {
			return ui.DeleteWorkerTooltip;
		}

		set {
			ui.DeleteWorkerTooltip = value;
			NotifySubscribers ();
		}
	}

	public string WorkerSlotTooltip {
		get {
			return ui.WorkerSlotTooltip;
		}

		set {
			ui.WorkerSlotTooltip = value;
			NotifySubscribers ();
		}
	}

	public string BuilderSlotTooltip {
		get {
			return ui.BuilderSlotTooltip;
		}

		set {
			ui.BuilderSlotTooltip = value;
			NotifySubscribers ();
		}
	}

	public string RaidTooltip {
		get {
			return ui.RaidTooltip;
		}

		set {
			ui.RaidTooltip = value;
			NotifySubscribers ();
		}
	}

	public string RiotTooltip {
		get {
			return ui.RiotTooltip;
		}

		set {
			ui.RiotTooltip = value;
			NotifySubscribers ();
		}
	}

	/// <summary>
	/// Tooltip lock flags: true makes ButtonsController call LockTooltip, and false calls
	/// UnlockTooltip.
	/// </summary>
	public bool TurnButtonTooltipLocked {
		get {
			return ui.TurnButtonTooltipLocked;
		}

		set {
			ui.TurnButtonTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool CityButtonTooltipLocked {
		get {
			return ui.CityButtonTooltipLocked;
		}

		set {
			ui.CityButtonTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool EgyptButtonTooltipLocked {
		get {
			return ui.EgyptButtonTooltipLocked;
		}

		set {
			ui.EgyptButtonTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool CultsButtonTooltipLocked {
		get {
			return ui.CultsButtonTooltipLocked;
		}

		set {
			ui.CultsButtonTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool TechsButtonTooltipLocked {
		get {
			return ui.TechsButtonTooltipLocked;
		}

		set {
			ui.TechsButtonTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool BuildingsButtonTooltipLocked {
		get {
			return ui.BuildingsButtonTooltipLocked;
		}

		set {
			ui.BuildingsButtonTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool MenuButtonTooltipLocked {
		get {
			return ui.MenuButtonTooltipLocked;
		}

		set {
			ui.MenuButtonTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool CreateWorkerTooltipLocked {
		get {
			return ui.CreateWorkerTooltipLocked;
		}

		set {
			ui.CreateWorkerTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool DeleteWorkerTooltipLocked {
		get {
			return ui.DeleteWorkerTooltipLocked;
		}

		set {
			ui.DeleteWorkerTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool WorkerSlotTooltipLocked {
		get {
			return ui.WorkerSlotTooltipLocked;
		}

		set {
			ui.WorkerSlotTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool BuilderSlotTooltipLocked {
		get {
			return ui.BuilderSlotTooltipLocked;
		}

		set {
			ui.BuilderSlotTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool RaidTooltipLocked {
		get {
			return ui.RaidTooltipLocked;
		}

		set {
			ui.RaidTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	public bool RiotTooltipLocked {
		get {
			return ui.RiotTooltipLocked;
		}

		set {
			ui.RiotTooltipLocked = value;
			NotifySubscribers ();
		}
	}

	/// <summary>
	/// Returns Guid.Empty, so this context is not tied to the id of any model.
	/// </summary>
	public override Guid ModelID ()
	{
		return Guid.Empty;
	}
}
