/*
 * Shows one cult as a clickable fresco. UpdateState sets the icon, picks wide or short hover and
 * border frames from the sprite's aspect ratio, and sizes the collider to match. It greys the icon
 * out when the cult is unavailable or unaffordable, and shows the border when the cult is
 * CultController's selected one. Hovering builds a tooltip with the name, status, nonzero prices,
 * requirement and description. Clicking selects the cult through the controller.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class CultView : ContextView<CultContext>
{
    
    [SerializeField]
    private Material Grayscale;
    public Image OnHover;
    public Image Selected;
    public Image Image;
    CultController cultController;
    public TooltipView Tooltip;

    public Sprite WideHoverSprite;
    public Sprite ShortHoverSprite;
    public Sprite WideBorderSprite;
    public Sprite ShortBorderSprite;
    // Use this for initialization
    void Start()
    {
        cultController = FindObjectOfType<CultController>();
    }

    void OnMouseEnter()
    {
        Tooltip.transform.position = transform.position;
        var s = new StringBuilder();
        s.AppendFormat("<color=blue>{0}</color>\n", LocalizationManager.Get(GetContext().Name));
        if(GetContext().Available && GetContext().IsEnoughResources) {
            s.AppendLine(LocalizationManager.Get(GetContext().IsBlessingActive?"ui_cult_blessing_active":"ui_cult_available"));
        } else {
            s.AppendLine(LocalizationManager.Get("ui_cult_not_available"));
        }
        // The prices header is written only before the first nonzero price, so a cult whose prices
        // are all zero gets no prices line.
        var prices_header = false;
        foreach (var pair in GetContext().Prices) {
            if (pair.Value == 0)
                continue;
            if (!prices_header) {
                s.Append(LocalizationManager.Get("ui_cult_prices"));
                prices_header = true;
            }
            var is_enough = GameContext.Current.ResourcesContext[pair.Key].Count >= pair.Value;
            var iconId = GameContext.Current.ResourcesContext[pair.Key].IconId;
            // Only prices the player cannot currently cover are wrapped in red.
            if (!is_enough) { s.AppendFormat("<color=red>"); }
            s.AppendFormat(" {0} <icon={1}/>", pair.Value, iconId);
            if (!is_enough) { s.AppendFormat("</color>"); }
        }
        // Prices are appended inline, so the line is closed once after the loop.
        if (prices_header) {
            s.Append("\n");
        }
        if (!GetContext().Available) {
            s.AppendLine(LocalizationManager.Get("ui_cult_requirements") + " <color=red>" + GetContext().Requirement + "</color>");
        }
        s.Append(GetContext().ShortDescription);
        Tooltip.text = s.ToString();
        Tooltip.ShowImmediately();
        OnHover.gameObject.SetActive(true);
    }
    void OnMouseExit()
    {
        Tooltip.HideImmediately();
        OnHover.gameObject.SetActive(false);
    }

    protected override void UpdateState()
    {
        Image.sprite = FrescProvider.GetIcon(GetContext().ImageId);
        // For example, a 240x160 sprite gives 1.5, which is above 1.2 and picks the wide sprites;
        // a square sprite gives 1.0 and picks the short ones.
        var aspect = Image.sprite.rect.size.x / Image.sprite.rect.size.y;
        OnHover.sprite = (aspect > 1.2) ? WideHoverSprite : ShortHoverSprite;
        OnHover.SetNativeSize();
        Selected.sprite = (aspect > 1.2) ? WideBorderSprite : ShortBorderSprite;
        Selected.SetNativeSize();
        // The click area follows the chosen border frame rather than the icon.
        GetComponent<BoxCollider2D>().size = Selected.sprite.rect.size;
        if (GetContext().Available && GetContext().IsEnoughResources) {
            Image.material = null;
        } else {
            Image.material = Grayscale;
        }
        Selected.gameObject.SetActive(GetContext() == cultController.SelectedCult);
    }

    public void Click()
    {
        cultController.Select(GetContext());
        // Redraws this view so its border reflects the new selection.
        MarkDirty();
    }
}
