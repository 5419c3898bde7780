/*
 * Shows one resource as its rounded count, icon and net productivity. The background turns red
 * when count plus production is negative. The hover tooltip lists the name, description and one
 * coloured line per contributing source. A click or touch outside the collider hides the tooltip,
 * the extra tooltip follows IsTipLocked, and the whole panel is hidden while the resource is
 * locked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResourcePanelView : ContextView<ResourceContext>, IPointerEnterHandler, IPointerExitHandler
{
    public Text CountLabel;
    public Text ProductivityLabel;
    public Image ResourceIcon;
    public Image ResourceBackground;

    public Sprite BlueBackground;
    public Sprite RedBackground;

    public TooltipView Tooltip;
    public TooltipView ExtraTooltip;

    public PolygonCollider2D boxCollider;

    /// <summary>
    /// Positive values get a plus sign and a green tag, negative values a red tag, and zero stays
    /// green with no sign.
    /// </summary>
    private string GetColoredStringFor(float prd, string description)
    {
        string displayIntValue = LocalizationManager.GetRounded(prd, false);

        if (prd > 0)
        {
            displayIntValue = "+" + displayIntValue;
        }
        string coloredSignForStat = prd < 0 ? "red" : "green";

        string coloredStat = string.Format("<color={1}>{0}</color>", displayIntValue, coloredSignForStat);

        return LocalizationManager.Get("resource_stat_tamplate", coloredStat, description);
    }

    protected override void UpdateState()
    {
        CountLabel.text = LocalizationManager.GetRounded(GetContext().Count, true);
        ResourceIcon.sprite = TextIconProvider.GetIcon(GetContext().IconId);

        // For example, a count of 5 with production −8 gives −3, so the background is red.
        ResourceBackground.sprite = (GetContext().Count + GetContext().Production < 0) ? RedBackground : BlueBackground;

        int intProductivityValue = 0;

        Tooltip.text = LocalizationManager.Get(GetContext().Name) + "\n" +
            LocalizationManager.Get(GetContext().Description);

        Tooltip.text += "\n";
        foreach (var sourceType in SourceType.GetAll())
        {
            float productivityValueForSource = GetContext().GetProductivityForSource(sourceType);

            // Sources whose floor is zero are left out, so values in [0, 1) vanish, but −0.5
            // floors to −1 and is listed.
            if (Mathf.Floor(productivityValueForSource) == 0)
            {
                continue;
            }

            string clrStr = GetColoredStringFor(productivityValueForSource, LocalizationManager.Get(sourceType.Description)) + '\n';

            // The label sums floored values. For example, 2.7 and −1.2 give 2 + (−2) = 0, which is
            // shown without a plus.
            intProductivityValue += Mathf.FloorToInt(productivityValueForSource);
            Tooltip.text += clrStr;
        }

        Tooltip.text = Tooltip.text.TrimEnd('\n');

        string prefix = (intProductivityValue > 0) ? "+" : string.Empty;

        ProductivityLabel.text = prefix + LocalizationManager.GetRounded(intProductivityValue, false);

        if (GetContext().IsTipLocked)
        {
            ExtraTooltip.text = GetContext().ExtraTip;
            // Show and hide are called only when the active state actually differs.
            if (!ExtraTooltip.gameObject.activeSelf)
            {
                ExtraTooltip.ShowImmediately();
            }
        } else
        {
            if (ExtraTooltip.gameObject.activeSelf)
            {
                ExtraTooltip.HideImmediately();
            }
        }

        gameObject.SetActive(GetContext().IsUnlocked);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Tooltip.ShowImmediately();
    }


    void Start()
    {
        boxCollider.enabled = true;
    }

    protected override void Update()
    {
        base.Update();

        // Both the first touch and a left mouse press are tested each frame.
        if (Input.touchCount > 0)
        {
            TryHideTooltip(Input.GetTouch(0).position);
        }
        if(Input.GetMouseButtonDown(0))
        {
            TryHideTooltip(Input.mousePosition);
        }
    }

    private void TryHideTooltip(Vector2 position)
    {
        Vector3 pos = Camera.main.ScreenToWorldPoint(position);
        // The z is taken from the collider's centre so that the 2D screen point can fall inside
        // the 3D bounds.
        pos.z = boxCollider.bounds.center.z;

        if (!boxCollider.bounds.Contains(pos))
        {
            Tooltip.HideImmediately();
        }
    }
}
