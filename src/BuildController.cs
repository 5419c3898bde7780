/*
 * Runs the buildings dialog: a scrollable grid of building views, a label counting buildable
 * buildings, and Build and LookTo buttons for the selected one. Start creates one view per
 * building and subscribes the views and the controller to every resource, tech and building, so
 * they refresh on any change. UpdateState then keeps the label current. Selection goes through
 * Select, which refreshes the buttons, while Show clears the selection and scrolls to the first
 * buildable building. Build and LookTo both act on SelectedBuilding, and ShowInQueue opens the
 * dialog through DialogCoroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class BuildController : UIController, IDialog {
	[SerializeField]
	private Canvas buildingCanvas;
	[SerializeField]
	private Button BuildButton;
	[SerializeField]
	private Button LookToButton;
	[SerializeField]
	private TooltipView Tooltip;
	[SerializeField]
	private GameObject Content;
	[SerializeField]
	private BuildingView buildPrefab;

	public BuildingContext SelectedBuilding;

	/// <summary>
	/// Width of one grid column in UI units, used to turn a building's X into a scroll offset.
	/// </summary>
	int ElementWidth = 326;
	public TextWithBg AvailableBuildLabel;
	public ScrollRect scrollRect;
	List<BuildingContext> buildings;

	// Use this for initialization
	void Start () {
		Content.DeleteAllChildren ();
		buildings = new List<BuildingContext> (GameContext.Current.Buildings.Values);
		buildings.Sort ();
		int index = 0;
		foreach (var build in buildings)
		{
			// Buildings are taken in sorted order, and transparent dummies pad the grid so each
			// lands at its Index slot: indexes 0, 1 and 4 put dummies in slots 2 and 3.
			while (build.Index > index)
			{
				AddDummy();
				index++;
			}
			var instanceBuild = Instantiate(buildPrefab);
			instanceBuild.BindWith(build);
			build.SubscribeView(this);         
 
			foreach(var r in GameContext.Current.ResourcesContext.Resources)
				r.SubscribeView(instanceBuild);			
			foreach (TechContext tech in GameContext.Current.Techs.Values)
				tech.SubscribeView(instanceBuild);
			foreach (BuildingContext b in GameContext.Current.Buildings.Values)
				b.SubscribeView(instanceBuild);

			instanceBuild.transform.SetParent(Content.transform);
			instanceBuild.transform.localScale = Vector3.one;
			instanceBuild.Tooltip = Tooltip;
			index++;
		}	
		foreach(var r in GameContext.Current.ResourcesContext.Resources)
			r.SubscribeView(this);			
		foreach (TechContext tech in GameContext.Current.Techs.Values)
			tech.SubscribeView(this);
		foreach (BuildingContext b in GameContext.Current.Buildings.Values)
			b.SubscribeView(this);
		Tooltip.HideImmediately ();
		UpdateButtons ();
        MarkDirty();
	}

	void AddDummy()
	{
		var go = new GameObject("dummy");
		var image = go.AddComponent<Image>();
		image.color = new Color(0,0,0,0);
		go.transform.SetParent(Content.transform);
		go.transform.localScale = Vector3.one;
	}

	public void LookTo()
	{
		if (SelectedBuilding == null)
			return;
		// The map is sent to the building's first cell.
		var cell = GameContext.Current.FindCell(SelectedBuilding.Cells[0]);
		FindObjectOfType<MapDragController> ().LookToAsync (cell, 1f);
		Hide ();
	}

	public override void Hide()
	{
		buildingCanvas.gameObject.SetActive (false);
	}

	void UpdateButtons()
	{
		if (SelectedBuilding == null) {
			BuildButton.interactable = false;
			LookToButton.interactable = false;
		} else {
			// LookTo stays disabled for a building on an Egypt cell while the Egypt button is
			// locked.
			if(GameContext.Current.UIState.EgyptButtonLocked && GameContext.Current.Egypt.Cells.ContainsKey(SelectedBuilding.Cells[0]))
				LookToButton.interactable = false;
			else
				LookToButton.interactable = true;

			// The same button either builds or, for a building in progress, cancels, and its label
			// key follows that choice.
			if (SelectedBuilding.CanBeBuilded) {
				BuildButton.interactable = true;
				BuildButton.GetComponentInChildren<LocalizeText>().Key = "ui_build_button";
			}
			else if (SelectedBuilding.IsOnProgress)
			{
				BuildButton.interactable = true;
				BuildButton.GetComponentInChildren<LocalizeText>().Key = "ui_build_cancel";
			}
			else
			{
				BuildButton.interactable = false;
				BuildButton.GetComponentInChildren<LocalizeText>().Key = "ui_build_button";
			}
		}
	}

	public void Show()
	{	
		// The previous selection is notified before being cleared so its view can refresh.
		if (SelectedBuilding != null)
			SelectedBuilding.NotifySubscribers ();
		SelectedBuilding = null;	
		buildingCanvas.gameObject.SetActive (true);
		ScrollToActual ();
		UpdateButtons ();
	}

	void ScrollToActual()
	{
		// The label is hidden when the buildings button is locked or nothing can be built, and
		// then no scroll happens.
		if (!AvailableBuildLabel.gameObject.activeSelf)
			return;
		var first = buildings.Find (c => !c.Builded && c.CanBeBuilded);
		if (first == null)
			return;
		// Puts the target two columns from the left edge: X = 5 gives shift 3 and position -978,
		// while X = 1 gives +326, clamped to 0. The lower bound keeps the content from scrolling
		// past its end.
		int shift = first.X - 2;
		float position = shift * -ElementWidth;
		var scrollWidth = Content.transform.parent.parent.GetComponent<RectTransform> ().rect.width;
		var contentWidth = Content.GetComponent<RectTransform> ().rect.width;
		float maxValue = Mathf.Max (0, contentWidth - scrollWidth);		
		position = Mathf.Max(Mathf.Min(position, 0), -maxValue);
		StartCoroutine (ScrollToActualCoroutine (position));
	}

	IEnumerator ScrollToActualCoroutine(float position)
	{
		float scroll_speed = GlobalConfig.Instance.DialogScrollSpeed;
		var rt = Content.GetComponent<RectTransform> ();
		// Each frame moves at most DialogScrollSpeed times the frame time. The final step equals
		// the remainder, so x reaches position exactly and the loop ends.
		while (rt.localPosition.x != position) {
			float delta = rt.localPosition.x - position;
			if (rt.localPosition.x - position < 0)
				delta = Mathf.Max (-scroll_speed * Time.deltaTime, delta);
			else
				delta = Mathf.Min (scroll_speed * Time.deltaTime, delta);
			rt.localPosition = new Vector3 (rt.localPosition.x - delta, 0);
			yield return null;
		}
	}

	public void Build()
	{
		// Relies on UpdateButtons keeping the button disabled while nothing is selected. A cancel
		// keeps the dialog open, and a build closes it only when Build returns true.
		if (SelectedBuilding.IsOnProgress) {
			SelectedBuilding.Cancel();
			UpdateButtons ();
			return;
		}
		if (!SelectedBuilding.Build ())
			return;
		buildingCanvas.gameObject.SetActive(false);
	}

	protected override void UpdateState ()
	{
		// While the buildings button is locked, the count label stays hidden.
		if (GameContext.Current.UIState.BuildingsButtonLocked) {
			AvailableBuildLabel.gameObject.SetActive (false);
			return;
		}
		int count = 0;
		foreach (BuildingContext b in GameContext.Current.Buildings.Values) {
		if (b.CanBeBuilded)
				count++;
		}
		AvailableBuildLabel.gameObject.SetActive (count > 0);
		AvailableBuildLabel.text = count.ToString ();	
	}

	internal void Select(BuildingContext buildingContext)
	{
		if (SelectedBuilding != null)
			SelectedBuilding.NotifySubscribers ();
		SelectedBuilding = buildingContext;
		UpdateButtons ();
	}

	public override void ShowInQueue()
	{
		DialogCoroutine.Run (this);
	}

	public bool IsActive()
	{
		return buildingCanvas.gameObject.activeSelf;
	}
}
