/*
 * Keeps a scrollable strip of event icons in step with its IconsContext. On each state update it
 * actualizes the context and destroys icons whose context reports CanBeRemoved. It then creates a
 * view for every context icon not yet shown and scrolls to the end. liveIcons maps each icon
 * context to its spawned view and is the record of what is on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventsScrollView : ContextView<IconsContext>
{
    public bool NotificationPanel;
    public bool TooltipRight;
    public bool DestroyWithEvent;
    public GameObject ContentObject;
    public EventIconView EventIcon;
    
    private Dictionary<EventIconContext, EventIconView> liveIcons;

    private ScrollRect scrollRect;


    private void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
        liveIcons = new Dictionary<EventIconContext, EventIconView>();
    }

    private void Start()
    {
        // Removes whatever children the content object starts with, so every displayed item is
        // tracked in liveIcons.
        foreach (Transform item in ContentObject.transform)
        {
            Destroy(item.gameObject);
        }
    }

    private void AddIcon(EventIconContext eic)
    {
        EventIconView view = Instantiate(this.EventIcon);
        view.BindWith(eic);

        eic.OnHideTooltip += view.OnHideTooltip;

        view.transform.SetParent(this.ContentObject.transform);
        view.transform.localScale = Vector3.one;

        // Dictionary.Add throws on a duplicate key; UpdateState only calls this for contexts not
        // already present.
        liveIcons.Add(eic, view);
    }

    protected override void UpdateState()
    {
        GetContext().Actualize();

        // Removals are collected first and applied after the loop, because a Dictionary cannot be
        // changed while it is being enumerated.
        List<EventIconContext> toRemove = new List<EventIconContext>();
        foreach (var item in liveIcons)
        {
            if (item.Key.CanBeRemoved)
            {
                Destroy(item.Value.gameObject);
                toRemove.Add(item.Key);
            }
        }
        foreach (var item in toRemove)
        {
            liveIcons.Remove(item);
        }

        foreach (var item in GetContext().Icons)
        {
            if (!liveIcons.ContainsKey(item))
            {
                AddIcon(item);
            }
        }

        ScrollToBottom();
    }

    public void ScrollToBottom()
    {
        StartCoroutine(ScrollToBottomCoroutine());
    }

    private IEnumerator ScrollToBottomCoroutine()
    {
        // Waits one frame so the layout can place newly added icons first. A vertical normalized
        // position of 0 is the bottom.
        yield return null;
        scrollRect.verticalNormalizedPosition = 0.0f;
    }
}
