/*
 * Displays one tech node. UpdateState sets the fresco sprite, picks a material by explore state
 * and shows the selection border. Hovering builds and shows a tooltip with the name, explore
 * status, unexplored requirements and prices, and clicking selects the tech in the TechController.
 * Dragging the mouse more than five pixels hides the tooltip.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class TechView : ContextView<TechContext>
{
	[SerializeField]
	private Sprite OnHoverSprite;
	[SerializeField]
	private Sprite SelectedSprite;
	[SerializeField]
	private Material Grayscale;
	[SerializeField]
	private Material Semigrayscale;

	[SerializeField]
	private Image MainImage;
	[SerializeField]
	private Image SelectedBorder;
	[SerializeField]
	private Image Effect;
	public TooltipView Tooltip;
	public Animator SparksAnimation;

	private TechController techController;

	private void Start()
	{
		Effect.gameObject.SetActive(false);
		SelectedBorder.gameObject.SetActive(false);
		// Looked up once here; both Click and UpdateState use it.
		techController = FindObjectOfType<TechController>();
	}

	void OnMouseEnter()
	{
		UpdateTooltipText();
		Tooltip.ShowImmediately();
		Effect.gameObject.SetActive(true);
	}

	private void UpdateTooltipText()
	{
		Tooltip.transform.position = transform.position;

		var sb = new StringBuilder();
		sb.AppendFormat("<color=blue>{0}</color>\n", LocalizationManager.Get(GetContext().Name));
		if (!GetContext().Explored)
		{
			var canBeExplored = GetContext().CanBeExplored;
			sb.AppendLine(canBeExplored ? LocalizationManager.Get("ui_tech_explorable") : LocalizationManager.Get("ui_tech_not_explorable"));
			if (!GetContext().AllRequirementsDone)
			{
				sb.Append(LocalizationManager.Get("ui_tech_requirements"));
				sb.AppendFormat(" <color=red>");
				foreach (var context in GetContext().Requirements)
				{
					if (context.Explored)
						continue;
					sb.Append(LocalizationManager.Get(context.Name) + ", ");
				}
				// Drops the comma of the last ", " separator, leaving a space before the closing
				// color tag.
				sb.Remove(sb.Length - 2, 1);
				sb.AppendFormat("</color>\n");
			}
			sb.Append(LocalizationManager.Get("ui_tech_prices"));
			foreach (var price in GetContext().Prices)
			{
				// A price turns red when the held amount is below it: a price of 5 with 3 held is
				// red, with 5 held it is not.
				var canBePaid = GameContext.Current.ResourcesContext[price.Key].Count >= price.Value;
				var icon = GameContext.Current.ResourcesContext[price.Key].IconId;

				if (!canBePaid)
					sb.AppendFormat("<color=red>");

				// The icon tag carries the resource's icon id so the tooltip shows the icon inline
				// after the amount.
				sb.AppendFormat(" {0} <icon={1}/>", price.Value, icon);
				
				if (!canBePaid)
					sb.AppendFormat("</color>");
			}
			sb.Append("\n");
		}
		else
		{
			sb.AppendLine(LocalizationManager.Get("ui_tech_explored"));
		}
		sb.Append(GetContext().ShortDescription);
		Tooltip.text = sb.ToString();

	}

	public void PlayExploringAnimation()
	{
		SparksAnimation.SetTrigger("Sparks");
	}

	void OnMouseExit()
	{
		Tooltip.HideImmediately();
		Effect.gameObject.SetActive(false);
		wasDrag = false;
	}

	/// <summary>
	/// Drag state resets on mouse exit, so each hover starts a fresh drag check.
	/// </summary>
	bool wasDrag = false;
	Vector3 lastPos;
	void OnMouseDrag()
	{
		//маленькая защита от тултипа через драг.
		if (!wasDrag)
		{
			wasDrag = true;
			// The first drag frame only records the start position, and later frames measure from
			// it.
			lastPos = Input.mousePosition;
		}
		else
		{
			// Distance is in screen pixels from the drag start; beyond 5 the tooltip closes.
			if ((Input.mousePosition - lastPos).magnitude > 5f)
			{
				Tooltip.HideImmediately();
			}
		}
	}

	public void Click()
	{
		//что случается при клике на технологию
		techController.Select(this);
		MarkDirty();
	}

	protected override void UpdateState()
	{
		MainImage.sprite = FrescProvider.GetIcon(GetContext().ImageId);
		if (GetContext().Explored)
		{
			// Explored techs use the default material, explorable ones semi-grayscale, and the
			// rest full grayscale.
			MainImage.material = null;
		}
		else
		{
			if (GetContext().CanBeExplored)
			{
				MainImage.material = Semigrayscale;
			}
			else
			{
				MainImage.material = Grayscale;
			}
		}
		// The border is shown only while the controller's selected tech equals this view's
		// context.
		SelectedBorder.gameObject.SetActive(techController.SelectedTech == GetContext());
	}
}
