/*
 * Shows one map cell. It draws the worker card stack, the worker count, the map icons and the cell
 * tooltip, and it adds or removes workers through the CellContext. UpdateState rebuilds everything
 * on each redraw: it returns every icon to the PrefabFabrica pool and then builds a new set for
 * the cell's state. The set is the task icons while the cell is in fog, the resource yields for an
 * idle cell, or the cult and task icons otherwise. The icons are laid out in a centered row.
 * WorkerKilled starts a fade that is queued on EffectQueue, and while it runs the wasKilled flag
 * stops redraws and stops the card from being hidden.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;

public class CellView : ContextView<CellContext>, ICardHolder {
    
	public WorkerView workerView;

	public GameLabelView WorkersCountLabel;
	public GameObject IconsArea;
	public GameObject MapIconPrefab;

	public TooltipView Tooltip;
	public Canvas TooltipCanvas;
	/// <summary>
	/// The explored state last pushed to the fog, used to spot a change.
	/// </summary>
	private bool  _explored = false;
	public MapViewController mapController;


	private List<MapIconView> icons = new List<MapIconView>();
	/// <summary>
	/// Used as the icon row position when a worker card is shown.
	/// </summary>
	private Vector3 iconsWithWorker = new Vector3 (0f, -1f);

	/// <summary>
	/// May be null. The card helpers then toggle the worker view's active state instead.
	/// </summary>
	private FadeController workerFadeController;

	void Start()
	{
		this.workerFadeController = this.workerView.GetComponent<FadeController>();
	}

	public void OnExplored(){
		this.mapController.PlayExploreEffect (this);
	}
	/// <summary>
	/// True from WorkerKilled until its queued effects finish. UpdateState and HideWorkerCard back
	/// off while it is set.
	/// </summary>
	private bool wasKilled;

	
	/// <summary>
	/// Runs when the context raises WorkerKilled. The fade and the reset run in queue order, so the
	/// cell redraws only after the 0.3 second fade ends.
	/// </summary>
	public void WorkerKilled() {
		this.wasKilled = true;
		GameObject.FindObjectOfType<MapDragController>().LookTo(null, this.GetContext(), 1f);
		SoundSystem soundSystem = new SoundSystem ();
		soundSystem.Play ("worker_disappear");
		EffectQueue.Add(
            FadeOut
		);

		EffectQueue.Add(null, () => {
			this.wasKilled = false;
			this.MarkDirty();
		});
	}

	System.Collections.IEnumerator FadeOut() {
        this.workerFadeController.FadeOut(0.3f);
		yield return new WaitForSeconds(0.3f);
	}

	protected override void InitState() {
		base.InitState();

		// This subscription is what lets a context-side kill reach this view.
		this.GetContext().WorkerKilled += this.WorkerKilled;
		
		// Empties the icon holder but keeps Canvas children.
		IconsArea.DeleteAllChildren(typeof(Canvas));
		IconsArea.transform.localScale = Vector3.one;
	}
	
	protected override void UpdateState(){

		// A cell shows only when it is visible and the map controller's context holds its ID.
		gameObject.SetActive(GetContext().IsVisible && this.mapController.GetContext().Cells.ContainsKey(GetContext().ID));

		if (!this.gameObject.activeSelf)
		{
			return;
		}
		if (this.wasKilled)
		{
			return;
		}

		if (GetContext().WorkersCount > 0)
		{
			ShowWorkerCard();
            IconsArea.transform.localPosition = this.iconsWithWorker;
			// The extra cards stack by count, so two workers show two cards and three or more show
			// three.
			this.workerView.SecondCard.SetActive( GetContext().WorkersCount > 1 );
			this.workerView.ThirdCard.SetActive( GetContext().WorkersCount > 2 );

			this.workerView.SetBackground(this.GetContext().CellType.WorkerBackground);
			if (GetContext().TasksCount > 0) {
                // The current task's worker animation replaces the cell type's default while any
                // task exists.
                this.workerView.SetAnimation(this.GetContext().CurrentCellTask.WorkerAnimationId);
			}
			else
			{
                this.workerView.SetAnimation(this.GetContext().CellType.WorkerAnimation);
			}
			
			// The count label appears only on cells with room for more than one worker, e.g. 1/3.
			this.WorkersCountLabel.gameObject.SetActive(GetContext().Capacity > 1);
			this.WorkersCountLabel.Text = string.Format("{0}/{1}", GetContext().WorkersCount, GetContext().Capacity);
		}
		else
		{
			HideWorkerCard();
			this.WorkersCountLabel.gameObject.SetActive(false);
			IconsArea.transform.localPosition = Vector3.zero;
		}
		
		// Fog is refreshed once for each change in explored state, and not while the explore
		// animation runs. The value is recorded only after the refresh.
		if (this._explored != (this.GetContext().IsExplored) && !this.GetContext().AnimateExploring)
		{
			this.mapController.ActualizeFogForMe(this, true);
			this.mapController.MarkDirty();
			this._explored = GetContext().IsExplored;
		}

		// Pooled icons are hidden and unparented before they are released, so a reused icon starts
		// detached.
		foreach (MapIconView icon in this.icons)
		{
			if (icon == null)
			{
				continue;
			}
			icon.gameObject.SetActive(false);
			icon.transform.parent = null;
			PrefabFabrica.Release<MapIconView>(icon, MapIconPrefab);
		}

		this.icons.Clear();

		if (!GetContext().IsVisible)
		{
			return;
		}

		// Spacing is half of the icon width plus ten percent.
		float offset = this.MapIconPrefab.GetComponent<MapIconView>().Width * 1.1f / 2;

		// Cells in fog show only task icons, on the OnFOW layer. Explored idle cells without a
		// cult show resource yields. All other cells show the cult icon and then the task icons,
		// and these task icons go to OnFOW while workers are present.
		if (!GetContext().IsExplored)
		{
            this.CreateIconsForTask(this.icons, "OnFOW");
		}
		else if (GetContext().TasksCount == 0 && !GetContext().HasCult)
		{
			this.CreateIconsForResources(this.icons);
		}
		else
		{
			this.CreateIconForCult(this.icons);
			this.CreateIconsForTask(this.icons, GetContext().WorkersCount > 0 ? "OnFOW" : "MapGui");
		}

		// This centers the row on zero. With a width of 1 the offset is 0.55, and three icons
		// start at -0.825 + 0.275 = -0.55, which places them at -0.55, 0 and 0.55.
		float start_offset = - this.icons.Count * offset / 2 + offset / 2;
		
		foreach (MapIconView icon in this.icons)
		{
			icon.gameObject.SetActive(true);
			icon.transform.parent = this.IconsArea.transform;
			icon.transform.localScale = Vector3.one;
			icon.transform.localPosition = new Vector3(start_offset, 0, 0);
			start_offset += offset;
		}
		
		// showing tooltip
		this.Tooltip.text = LocalizationManager.Get(this.GetContext().TooltipText);
		// A locked tooltip stays shown. An unlocked one is hidden on each redraw.
		if (this.GetContext().IsTooltipLocked)
		{
            this.Tooltip.ShowImmediately();
		}
		else
		{
            this.Tooltip.HideImmediately();
		}
		
	}
	
	void HideWorkerCard()
	{
		if (this.wasKilled)
		{
			return;
		}
		if (this.workerFadeController != null)
		{
			this.workerFadeController.Hide();
		}
		else
		{
			this.workerView.gameObject.SetActive(false);
		}
	}

	void ShowWorkerCard()
	{
		if (this.workerFadeController != null)
		{
			this.workerFadeController.Show();
		}
		else
		{
			this.workerView.gameObject.SetActive(true);
		}
	}



	/// <summary>
	/// Adds nothing for a cell without a cult. The background color follows the tribe relationship,
	/// and Hostile or any other value falls back to red.
	/// </summary>
	private void CreateIconForCult(List<MapIconView> icons)
	{
		if (!GetContext().HasCult)
		{
			return;
		}
		TribeCultContext culture = GameController.CurrentGameContext().TribeCults[GetContext().CultId];

		string bgIcon = string.Empty;
        switch(GetContext().TribeRelationship){
		case RelationshipType.Friendly: bgIcon = "work_azure";break;
		case RelationshipType.Neutral: bgIcon = "work_yellow"; break;
		case RelationshipType.Hostile:
		default: bgIcon = "work_red";  break;
		}

		icons.Add( this.CreateMapIcon(culture.IconId, bgIcon, null, "MapGui") );
	}
	
	private void CreateIconsForResources(List<MapIconView> icons)
	{
		// Only unlocked resources with positive productivity get an icon.
		List<CellResourceContext> list = new List<CellResourceContext>
			(GetContext().CellResources.Values).FindAll(
						cr => cr.Resource.IsUnlocked && cr.Productivity > 0.0f);
		// A cell with nothing to yield sends back all its workers and hides the card.
		if (list.Count == 0)
		{
			while(GetContext().WorkersCount > 0){
				GetContext().RemoveWorker();
			}
			this.workerView.gameObject.SetActive(false);
		}

		foreach (CellResourceContext source in list){
			string label = Mathf.FloorToInt(source.Productivity).ToString();
			if (this.GetContext().WorkersCount > 0)
			{
				// With workers the label shows the rounded-down total, so 1.5 per worker with 3
				// workers shows "+4".
				label = string.Format("<color=green>+{0}</color>", Mathf.FloorToInt( source.Productivity * this.GetContext().WorkersCount ));
			}
			icons.Add( this.CreateMapIcon("icon_" + source.Resource.IconId, 
			                         source.Resource.IconBackgroundId,
			                         label, GetContext().WorkersCount > 0 ? "OnFOW" : "MapGui") );
		}
	}
	
	/// <summary>
	/// Does nothing when there is no task. Otherwise it adds the task icon, a timer for finite
	/// tasks, and one icon for each price entry, all on the given layer.
	/// </summary>
	private void CreateIconsForTask(List<MapIconView> icons, string layer_name = "MapGui")
	{
		if (GetContext().TasksCount == 0)
		{
			return;
		}

		if (GetContext().CurrentCellTask.TaskIconId != null && !GetContext().CurrentCellTask.TaskIconId.Equals(string.Empty))
		{
			icons.Add( this.CreateMapIcon(GetContext().CurrentCellTask.TaskIconId, 
			                         GetContext().CurrentCellTask.TaskBackgroundId, 
			                         GetContext().CurrentCellTask.TaskIconExtraText, layer_name) );
		}

		// Subscribes this view to the current task on each redraw.
		GetContext().CurrentCellTask.SubscribeView(this);
		if (GetContext().CurrentCellTask.Complexity > 0 && !GetContext().CurrentCellTask.Endless)
		{
            var complexity = GetContext().CurrentCellTask.Complexity - GetContext().CurrentCellTask.Progress;
            // The remaining work is split across workers and rounded up. A complexity of 10 with
            // progress 3 and 2 workers gives ceil(3.5) = 4.
            complexity = this.GetContext().WorkersCount > 0 ? Mathf.CeilToInt((float)complexity / this.GetContext().WorkersCount) : complexity;
            
            string label = complexity.ToString();

			icons.Add( this.CreateMapIcon("icon_timer", "work_purple", label, layer_name) );
		}

		foreach (KeyValuePair<string, float> price in GetContext().CurrentCellTask.Prices)
		{
            var resource = ResourceContext.ContextForResource(price.Key);
			string label = Mathf.FloorToInt( price.Value ).ToString();

            if (this.GetContext().WorkersCount > 0)
			{
				var delta = price.Value * (GetContext().WorkersCount);
                var deltaValue = Mathf.FloorToInt( delta );
                
                // Positive totals are green with a plus sign, and zero or negative totals are red.
                // For example -1.25 with 2 workers floors -2.5 to -3.
                label = string.Format("<color={2}>{0}{1}</color>", deltaValue > 0 ? "+" : string.Empty, deltaValue, deltaValue > 0 ? "green" : "red" );
			}

            icons.Add(this.CreateMapIcon("icon_" + resource.IconId, resource.IconBackgroundId, label, layer_name));
		}
	}


	/// <summary>
	/// Takes a pooled icon and moves every renderer in it, inactive ones included, to the given
	/// sorting layer so that the icon draws above or below the fog.
	/// </summary>
	private MapIconView CreateMapIcon(string iconId, string backgroundId, string labelText, string layer_name)
	{

		MapIconView view = PrefabFabrica.Get<MapIconView>(this.MapIconPrefab);

		view.IconId = iconId;
		view.BackgroundId = backgroundId;
		// A null or empty label hides the label object.
		view.ShowLabel = labelText != null && !labelText.Equals(string.Empty);
		view.LabelText = labelText;

        foreach (SpriteRenderer renderer in view.GetComponentsInChildren<SpriteRenderer>(true))
		{
			renderer.sortingLayerName = layer_name;
		}

		view.gameObject.GetComponentInChildren<SortingLayerExtension>(true).SortingLayerName = layer_name;
		view.gameObject.GetComponentInChildren<MeshRenderer>(true).sortingLayerName = layer_name;

		return view;
	}

	public bool AddWorker(){
		var value = false;
        // Returns false without calling the context when CanPlaceWorker is false.
        if(this.GetContext().CanPlaceWorker)
        {                      
            value = GetContext().AddWorker();
        }
        return value;
	}
	
	public bool RemoveWorker()
	{
		var value = false;
		// Returns false when the cell has no workers.
		if ( GetContext().WorkersCount > 0 )
        {
            value = GetContext().RemoveWorker();
        }
        return value;
	}
	
}
