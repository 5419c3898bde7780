/*
 * Mirrors the shared UIContext onto the HUD buttons. Start binds to GameContext.Current.UIState,
 * and UpdateState copies its lock flags, tooltip texts and tooltip locks onto the matching
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonsController : ContextView<UIContext> {
	public Button AddWorker;
	public Button DelWorker;
	public Button Turn;
	public Button City;
	public Button Egypt;
	public Button Cults;
	public Button Techs;
	public Button Buildings;
	public Button Menu;



	// Use this for initialization
	void Start () {
		BindWith (GameContext.Current.UIState);

	}

	public void SetTooltipLocked(Button button, bool locked)
	{
		// Buttons left unassigned are skipped, but an assigned one must carry a ButtonWithTooltip.
		if (button != null) {
			var buttonWT = button.GetComponent<ButtonWithTooltip> ();
			if (locked)
				buttonWT.LockTooltip ();
			else
				buttonWT.UnlockTooltip ();
		}
	}

	public void SetTooltip(Button button, string tooltip)
	{
		if (button != null) {
			var buttonWT = button.GetComponent<ButtonWithTooltip> ();
			buttonWT.TooltipText = tooltip;
		}
	}

	public void SetInteractable(Button button, bool locked)
	{
		if (button != null) {
			var switcher = button.GetComponent<InteractableSwitcher>();
			// The context stores a lock, so interactability is its inverse.
			switcher.Interactable = !locked;
		}
	}

	protected override void UpdateState ()
	{
		// While EffectQueue runs, the turn button is disabled whatever the context says. Its label
		// shows a wait key, or an unavailable key when a dialog is shown.
		if (!EffectQueue.IsRunning) {
			Turn.interactable = !GetContext ().TurnButtonLocked;
			Turn.GetComponentInChildren<LocalizeText> ().Key = GetContext ().TurnButtonKey;
		} else {
			Turn.interactable = false;
			string key = "ui_bottom_end_turn_wait";
			if (DialogCoroutine.isDialogShown || EventDialogController.isDialogShown) 
				key = "ui_button_end_unavailable";
			Turn.GetComponentInChildren<LocalizeText> ().Key = key;		
		}
		// Tooltips are set whether or not effects are running.
		SetTooltip (Turn, GetContext ().TurnButtonTooltip);
		SetTooltipLocked (Turn, GetContext ().TurnButtonTooltipLocked);

		// These buttons switch through their InteractableSwitcher instead of Button.interactable.
		SetInteractable (City, GetContext ().CityButtonLocked);
		SetInteractable (Egypt, GetContext ().EgyptButtonLocked);
		SetInteractable (Cults, GetContext ().CultsButtonLoked);
		SetInteractable (Techs, GetContext ().TechsButtonLocked);
		SetInteractable (Buildings, GetContext ().BuildingsButtonLocked);
		SetInteractable (Menu, GetContext ().MenuButtonLocked);


		SetTooltip (Egypt, GetContext ().EgyptButtonTooltip);
		SetTooltip (City, GetContext ().CityButtonTooltip);
		SetTooltip (Cults, GetContext ().CultsButtonTooltip);
		SetTooltip (Techs, GetContext ().TechsButtonTooltip);
		SetTooltip (Buildings, GetContext ().BuildingsButtonTooltip);
		SetTooltip (Menu, GetContext ().MenuButtonTooltip);

		SetTooltipLocked (Egypt, GetContext ().EgyptButtonTooltipLocked);
		SetTooltipLocked (City, GetContext ().CityButtonTooltipLocked);
		SetTooltipLocked (Cults, GetContext ().CultsButtonTooltipLocked);
		SetTooltipLocked (Techs, GetContext ().TechsButtonTooltipLocked);
		SetTooltipLocked (Buildings, GetContext ().BuildingsButtonTooltipLocked);
		SetTooltipLocked (Menu, GetContext ().MenuButtonTooltipLocked);
	}
}
