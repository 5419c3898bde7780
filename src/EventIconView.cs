/*
 * Renders one event icon from an EventIconContext: button sprites chosen by background ID, the
 * icon, a tooltip and a duration counter. A click runs the context's callback and marks the parent
 * EventsScrollView dirty. Notification icons place their tooltip to the left and others to the
 * right.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class EventIconView : ContextView<EventIconContext>
{
    public EventIcon EventIcon;

    public TooltipView tooltip;

    public Button button;

    public Image image;

    public Image buttonImage;

    public TextWithBg DurationText;

    /// <summary>
    /// Found in Start, so ShowDialog and UpdateState need Start to have run.
    /// </summary>
    private EventsScrollView parentView;

    private Vector3 RIGTH_TOOLTIP_POS = new Vector3(116, -4, 0);

    private Vector3 LEFT_TOOLTIP_POS = new Vector3(-20, -5, 0);

    void Start()
    {
        parentView = GetComponentInParent<EventsScrollView>();
    }

    private void ShowDialog()
    {
        // Вызываем колбек для этого эффекта
        GetContext().Callback();
        parentView.MarkDirty();
    }

    private void MoveTooltipRight()
    {
        // A top-left pivot makes the first two tooltip children extend rightward from the anchor
        // point.
        tooltip.transform.GetChild(0).GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);
        tooltip.transform.GetChild(1).GetComponent<RectTransform>().pivot = new Vector2(0f, 1f);

        tooltip.transform.localPosition = RIGTH_TOOLTIP_POS;
    }

    private void MoveTooltipLeft()
    {
        // A top-right pivot makes them extend leftward instead.
        tooltip.transform.GetChild(0).GetComponent<RectTransform>().pivot = new Vector2(1f, 1f);
        tooltip.transform.GetChild(1).GetComponent<RectTransform>().pivot = new Vector2(1f, 1f);

        tooltip.transform.localPosition = LEFT_TOOLTIP_POS;
    }

    protected override void InitState()
    {
        button.onClick.AddListener(ShowDialog);
        buttonImage.sprite = ButtonProvider.GetRegular(GetContext().BackgroundId);
        button.spriteState = new SpriteState
        {
            highlightedSprite = ButtonProvider.GetMouseover(GetContext().BackgroundId),
            pressedSprite = ButtonProvider.GetMousedown(GetContext().BackgroundId)
        };
        image.sprite = IconProvider.GetIcon(GetContext().IconId);
        tooltip.text = GetContext().Tooltip;
        // Shown on load, so the tooltip is visible from the start unless hidden later.
        tooltip.ShowOnLoad = true;
        if (GetContext().IsNotification)
            MoveTooltipLeft();
        else
            MoveTooltipRight();
    }

    protected override void UpdateState()
    {
        parentView.MarkDirty();
        GetContext().Update();
        // The counter appears only for effects with a positive duration; notifications never show
        // it.
        DurationText.gameObject.SetActive(GetContext().Event.Duration > 0 && !GetContext().IsNotification);
        DurationText.text = GetContext().Event.Duration.ToString();
    }

    public void OnHideTooltip()
    {
        tooltip.HideImmediately();
    }
}
