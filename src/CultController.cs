/*
 * Runs the cults dialog: cult views in two rows, a count of cults that can be honored, and an
 * Honor button for the selected cult. Start subscribes the controller to each cult and to every
 * resource, and each view to every resource, so counts and views refresh when resources change.
 * Select and Show change the selection and refresh the Honor button each time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CultController : UIController, IDialog {
	[SerializeField]
	private Canvas cultCanvas;
	[SerializeField]
	private Button honorButton;
	[SerializeField]
	private InputField whisperInput;
	[SerializeField]
	private GameObject FirstRow;
	[SerializeField]
	private GameObject SecondRow;
	[SerializeField]
	private TooltipView Tooltip;
	public CultContext SelectedCult;
	public CultView cultPrefab;
	public TextWithBg AvailableCultLabel;

	// Use this for initialization
	void Start () {
		FirstRow.DeleteAllChildren();
		SecondRow.DeleteAllChildren();
		var cults = new List<CultContext> (GameContext.Current.Cults.Values);
		cults.Sort ();

		foreach (var cult in cults) {

			cult.SubscribeView (this);
			CultView instanceCult = Instantiate (cultPrefab);	
			instanceCult.BindWith (cult);

			// Positions below 3 go to the first row, so positions 0 to 2 fill it and the rest go
			// to the second.
			instanceCult.transform.SetParent(cult.Position < 3? FirstRow.transform: SecondRow.transform);
			instanceCult.transform.localScale = Vector3.one;
			instanceCult.Tooltip = Tooltip;
			foreach(var r in GameContext.Current.ResourcesContext.Resources)
				r.SubscribeView(instanceCult);
		}
		foreach(var r in GameContext.Current.ResourcesContext.Resources)
			r.SubscribeView(this);
        MarkDirty();
        UpdateHonorButton();
	}

	public override void Hide()
	{
		cultCanvas.gameObject.SetActive (false);
	}

	public void Show()
	{	
		if (SelectedCult != null)
			SelectedCult.NotifySubscribers ();
		SelectedCult = null;
		UpdateHonorButton();
		cultCanvas.gameObject.SetActive (true);
	}



    private void UpdateHonorButton()
    {
        // Enabled only for a selected cult that is available and affordable.
        honorButton.interactable = SelectedCult != null && SelectedCult.Available && SelectedCult.IsEnoughResources;
    }

	public void Honor()
	{
		if (SelectedCult == null)
			return;
		// The canvas closes even when the cult could not be honored.
		if (SelectedCult.Available && SelectedCult.IsEnoughResources) {
			SelectedCult.Honor ();
		}
		cultCanvas.gameObject.SetActive(false); 
	}

	public void Whisper()
	{
	}

	public void Select(CultContext cc)
	{
		// Both the old and the new cult notify, so both views refresh. cc must not be null.
		if (SelectedCult != null)
			SelectedCult.NotifySubscribers ();
		SelectedCult = cc;	
		SelectedCult.NotifySubscribers ();
        UpdateHonorButton();
	}

	protected override void UpdateState ()
	{
		if (GameContext.Current.UIState.CultsButtonLoked) {
			AvailableCultLabel.gameObject.SetActive (false);
			return;
		}
		int count = 0;
		foreach (CultContext c in GameContext.Current.Cults.Values) {
			// Counts by the same condition the Honor button uses.
			if (c.Available && c.IsEnoughResources)
				count++;
		}
		AvailableCultLabel.gameObject.SetActive (count > 0);
		AvailableCultLabel.text = count.ToString ();
	}

	public override void ShowInQueue()
	{
		DialogCoroutine.Run (this);
	}

	public bool IsActive()
	{
		return cultCanvas.gameObject.activeSelf;
	}
}
