/*
 * Tech tree dialog. Start fills the content strip with one view per tech in sorted order,
 * inserting black dummy images for skipped index slots, and subscribes this controller to every
 * tech and every resource, and each view to every resource. Selecting a view enables the explore
 * button only for a tech that can be explored and is not yet explored. Exploring marks the tech,
 * plays its animation, subtracts its prices from resources and scrolls toward the next explorable
 * tech. UpdateState shows how many techs can be explored unless the techs button is locked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TechController : UIController, IDialog
{
    [SerializeField]
    private Canvas techCanvas;

    [SerializeField]
    private GameObject Content;

    [SerializeField]
    private TechView TechViewPrefab;

    [SerializeField]
    private Sprite Dummy;

    /// <summary>
    /// Pixel width of one slot in the content strip, used to turn a column into a scroll offset.
    /// </summary>
    private int ElementWidth = 512;

    [SerializeField]
    private Button ExploreButton;

    [SerializeField]
    private TooltipView Tooltip;

    public TechContext SelectedTech;

    public TechView SelectedTechView;

    public TextWithBg AvailableTechLabel;

    private List<TechContext> techs;

    private Coroutine scrollCoroutine;

    private void Start()
    {
        Content.DeleteAllChildren();
        techs = new List<TechContext>(GameContext.Current.Techs.Values);
        techs.Sort();
        int i = 0;
        foreach (var tech in techs)
        {
            // Fills index gaps with dummies; with indexes 0 and 3, slots 1 and 2 get dummies
            // before the second view. This layout holds only if the sort runs by ascending Index.
            for (; tech.Index > i; i++)
            {
                AddDummy();
            }
            var element = Instantiate(TechViewPrefab);
            element.BindWith(tech);
            tech.SubscribeView(this);
            foreach (ResourceContext resource in GameContext.Current.ResourcesContext.Resources)
            {
                resource.SubscribeView(element);
            }
            element.transform.SetParent(Content.transform);
            element.transform.localScale = Vector3.one;
            element.Tooltip = Tooltip;
            // Counts the slot this view takes, so i always equals the next free index.
            i++;
        }
        foreach (ResourceContext resource in GameContext.Current.ResourcesContext.Resources)
        {
            resource.SubscribeView(this);
        }
        Tooltip.HideImmediately();
        UpdateExploreButton();
        MarkDirty();
    }

    private void AddDummy()
    {
        var dummy = new GameObject("dummy");
        var img = dummy.AddComponent<Image>();
        img.sprite = Dummy;
        img.color = new Color(0,0,0);
        dummy.transform.SetParent(Content.transform);
        dummy.transform.localScale = Vector3.one;
    }

    public override void Hide()
    {
        techCanvas.gameObject.SetActive(false);
    }

    public void Show()
    {
        // The kept selection may have become affordable or not while the dialog was closed.
        UpdateExploreButton();
        techCanvas.gameObject.SetActive(true);
    }

    private void ScrollToActual()
    {
        // No scrolling while the available-tech badge is hidden, which UpdateState does when the
        // techs button is locked or no tech can be explored.
        if (!AvailableTechLabel.gameObject.activeSelf)
        {
            return;
        }
        var tech = techs.Find(c => !c.Explored && c.CanBeExplored);
        if (tech == null)
        {
            return;
        }
        // Targets two columns before the tech so it does not sit at the left edge; X 5 gives 3 ×
        // -512 = -1536, then the result is clamped between 0 and minus the width by which the
        // content overflows the scroll area.
        int index = tech.X - 2;
        float position = index * -ElementWidth;

        // The scroll area is taken to be the content's grandparent, so this depends on that
        // hierarchy.
        float scrollAreaWidth = Content.transform.parent.parent.GetComponent<RectTransform>().rect.width;
        float contentWidth = Content.GetComponent<RectTransform>().rect.width;

        float maxDrag = Mathf.Max(0, contentWidth - scrollAreaWidth);

        position = Mathf.Max(Mathf.Min(position, 0), -maxDrag);

        // A new target replaces the running scroll, so two scrolls never pull against each other.
        if (scrollCoroutine != null)
        {
            StopCoroutine(scrollCoroutine);
        }
        scrollCoroutine = StartCoroutine(ScrollToActualCoroutine(position));
    }

    IEnumerator ScrollToActualCoroutine(float position)
    {
        float scroll_speed = GlobalConfig.Instance.DialogScrollSpeed;
        var rt = Content.GetComponent<RectTransform>();
        // Each frame moves toward the target by at most DialogScrollSpeed times the frame time;
        // when the remaining gap is smaller, the whole gap is taken in one step.
        while (rt.localPosition.x != position)
        {
            float delta = rt.localPosition.x - position;
            if (rt.localPosition.x - position < 0)
            {
                delta = Mathf.Max(-scroll_speed * Time.deltaTime, delta);
            }
            else
            {
                delta = Mathf.Min(scroll_speed * Time.deltaTime, delta);
            }
            // Y is reset to zero on every step.
            rt.localPosition = new Vector3(rt.localPosition.x - delta, 0);
            yield return null;
        }
    }

    public override void ShowInQueue()
    {
        DialogCoroutine.Run(this);
    }

    public void Select(TechView techView)
    {
        // Subscribers of the previously selected tech are notified before the selection moves to
        // the new view.
        if (SelectedTech != null)
        {
            SelectedTech.NotifySubscribers();
        }
        SelectedTech = techView.GetContext();
        SelectedTechView = techView;
        UpdateExploreButton();
    }

    private void UpdateExploreButton()
    {
        ExploreButton.interactable = SelectedTech != null && SelectedTech.CanBeExplored && !SelectedTech.Explored;
    }

    public void ExploreSelected()
    {
        // These guards match the conditions in UpdateExploreButton, so a call while the button is
        // disabled does nothing.
        if (SelectedTech == null)
        {
            return;
        }
        if (!SelectedTech.CanBeExplored)
        {
            return;
        }
        if (SelectedTech.Explored)
        {
            return;
        }
        SelectedTech.Explored = true;
        SelectedTechView.PlayExploringAnimation();
        // Prices are charged after the tech is marked explored; each price key must name a
        // resource in ResourcesContext.
        foreach (var price in SelectedTech.Prices)
        {
            GameContext.Current.ResourcesContext[price.Key].Count -= price.Value;
        }
        UpdateExploreButton();
        ScrollToActual();
    }

    protected override void UpdateState()
    {
        if (GameContext.Current.UIState.TechsButtonLocked)
        {
            AvailableTechLabel.gameObject.SetActive(false);
            return;
        }
        // Counts techs with CanBeExplored true; Explored is not checked here.
        int unexplored = 0;
        foreach (var tech in GameContext.Current.Techs.Values)
        {
            if (tech.CanBeExplored)
            {
                unexplored++;
            }
        }
        AvailableTechLabel.gameObject.SetActive(unexplored > 0);
        AvailableTechLabel.text = unexplored.ToString();
    }

    public bool IsActive()
    {
        // Open state is the canvas object's own active flag.
        return techCanvas.gameObject.activeSelf;
    }
}
