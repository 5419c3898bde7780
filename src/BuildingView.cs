/*
 * Drives one building button in a build screen. Start finds the shared BuildController, and Click
 * hands this building to it as the selection. UpdateState redraws the icon, its gray level, the
 * incoming arrows and the selection frame from the BuildingContext. Hovering fills the tooltip
 * with rich text that covers the level, the build state, the price, what still blocks building,
 * the description and the bonus.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class BuildingView : ContextView<BuildingContext> {

    [SerializeField]
	Material Grayscale;
	[SerializeField]
	Material Semigrayscale;

	[SerializeField]
	Image fromTop;
	[SerializeField]
	Image fromLeft;
	[SerializeField]
	Image fromDown;

	public Image OnHover;
	public Image Selected;
	public Image Image;

	/// <summary>
	/// Found once in Start; Click and UpdateState both read from it.
	/// </summary>
	private BuildController buildController;

	public TooltipView Tooltip;
	
	void Start(){
		buildController = FindObjectOfType<BuildController>();
	}
	
	public void Click(){
		buildController.Select(GetContext());
		// Redraws this view so the selection frame follows the new selection.
		MarkDirty();
	}
	
	protected override void UpdateState(){
		Image.sprite = FrescProvider.GetIcon(GetContext().ImageId);

		// The built state is checked first, so a finished building drops any gray material even if
		// it is still flagged as buildable. The half-gray material covers buildings that can be
		// built or are in progress, and the full gray covers the rest.
		if (GetContext().Builded)
		{
            Image.material = null;
		}
		else if (GetContext().CanBeBuilded || GetContext().IsOnProgress)
		{
            Image.material = Semigrayscale;
		}
		else
		{
            Image.material = Grayscale;
		}
		
		// Each arrow shows only when its tag is in the building's Arrows collection.
		fromTop.gameObject.SetActive(GetContext().Arrows.Contains("from_top"));
		fromLeft.gameObject.SetActive(GetContext().Arrows.Contains("from_left"));
		fromDown.gameObject.SetActive(GetContext().Arrows.Contains("from_down"));

		// Compares by reference with the building the controller holds as selected.
		Selected.gameObject.SetActive(GetContext() == buildController.SelectedBuilding);
	}

	void OnMouseEnter()
	{
		Tooltip.transform.position = this.transform.position;

		var builder = new StringBuilder();

		BuildingContext b = this.GetContext();

		builder.AppendFormat("<color=blue>{0}", LocalizationManager.Get(b.Name));
		// Single-level buildings show no counter. Once all levels are built the counter shows
		// LevelsCount over itself, for example 3/3.
		if (b.LevelsCount > 1) {
            builder.AppendFormat(" {0}/{1}", b.AllLevelsBuilded ? b.LevelsCount : b.CurrentLevel, b.LevelsCount );
		}
		builder.AppendLine("</color>");
		
		if (!b.AllLevelsBuilded)
		{
			bool canBeBuilded = b.CanBeBuilded;
			if (b.IsOnProgress)
			{
                builder.AppendLine(LocalizationManager.Get("ui_build_on_progress"));
			}
			else if(!canBeBuilded)
			{
				builder.AppendLine(LocalizationManager.Get("ui_build_cant_build"));
			}
			else
			{
				builder.AppendLine(LocalizationManager.Get("ui_build_can_be_build"));
			}
			// The price is rounded up, so 12.2 shows as 13.
			builder.AppendLine(LocalizationManager.Get("ui_build_prices", Mathf.CeilToInt(b.Price), b.Complexity));
			
			// Blockers are listed only for a building that can't be built and isn't in progress.
			// The branches are checked in order and only the first that matches adds text: another
			// building in progress, then unexplored techs, then unbuilt required buildings, then
			// an event, then unexplored cells, and finally cells that hold a cult.
			if (!canBeBuilded && !b.IsOnProgress)
			{
				string requirements =  string.Empty;
				if (GameContext.Current.CurrentBuilding != null &&
				    this.GetContext() != GameContext.Current.CurrentBuilding.Building)
				{
                    requirements += LocalizationManager.Get("ui_build_another_building_on_progress") + ", ";
				}
				else if (!b.AllTechsExplored)
				{
					foreach (string techId in b.RequiredTechs)
					{
						TechContext tech =  GameContext.Current.Techs[techId];
						if (tech.Explored)
						{
							continue;
						}
                        requirements += LocalizationManager.Get("ui_techs_in_requirements") + " ";
						requirements += LocalizationManager.Get(tech.Name) + ", ";
					}
				}
				else if(!b.AllBuildingsBuilded)
				{
					foreach (string buildingId in b.RequiredBuildings)
					{
						BuildingLevel requiredBuilding = BuildingContext.GetLevel(buildingId);
						if (requiredBuilding.Builded)
						{
							continue;
						}
						var buildingOfLevel = BuildingContext.GetBuildingForLevel(buildingId);
                        requirements += LocalizationManager.Get("ui_buildings_in_requirements") + " ";
						requirements += LocalizationManager.Get(buildingOfLevel.Name) + ", ";
					}
				}
				else if (b.IsRequiredEvent){
					requirements = LocalizationManager.Get(b.RequiredText) + ", ";
				}
				else if (!b.AllCellsExplored){
					// Unexplored cells are grouped by direction, so a direction with several such
					// cells gives one explore message.
					List<DirectionContext> directions = new List<DirectionContext>();
					foreach (string cellId in b.Cells)
					{
						CellContext cell = GameContext.Current.FindCell(cellId);
						if (cell == null) { continue; }
						if (cell.IsExplored) {continue;}
						
						DirectionContext direction = GameContext.Current.Directions[cell.Direction];
						if (!directions.Contains(direction))
						{
							directions.Add(direction);
						}
					}
					foreach (DirectionContext direction in directions)
					{
						requirements += LocalizationManager.Get(direction.ExploreMessage) + ", ";
					}
				}
				
				else {
					// Cells with a cult are grouped by direction too, and each direction adds its
					// control message.
					List<DirectionContext> directions = new List<DirectionContext>();
					foreach (string cellId in b.Cells)
					{
						CellContext cell = GameContext.Current.FindCell(cellId);
						
						if (cell == null) { continue; }
						if (!cell.HasCult) {continue;}

						DirectionContext direction = GameContext.Current.Directions[cell.Direction];
						if (!directions.Contains(direction)){
							directions.Add(direction);
						}
					}
					foreach (DirectionContext direction in directions){
						requirements += LocalizationManager.Get(direction.ControlMessage) + ", ";
					}
				}
				
				// Every entry ends with ", ", so this cuts the separator after the last one.
				requirements = requirements.Remove(requirements.Length - 2, 2);

                builder.AppendLine(LocalizationManager.Get("ui_build_required", requirements));
			}
		}
		else
		{
			builder.AppendLine(LocalizationManager.Get("ui_build_builded_all"));
		}
		
		builder.AppendLine(LocalizationManager.Get(b.Description));
		// The cell count shows only when the building spans more than one cell.
		if (b.Cells.Count > 1 )
		{
            builder.AppendLine(LocalizationManager.Get("ui_build_count", b.Cells.Count));
		}
		builder.Append(b.BonusDescription);

        

		Tooltip.text = builder.ToString();
		Tooltip.ShowImmediately();

		OnHover.gameObject.SetActive(true);

	}


	void OnMouseExit()
	{
		Tooltip.HideImmediately();

		OnHover.gameObject.SetActive(false);
	}
}
