/*
 * In Start, creates one ResourcePanelView per resource, binds it, and subscribes this view to each
 * resource. UpdateState then packs the unlocked panels left to right and places EndOfSlots after
 * the last one.
 */
using UnityEngine;

public class ResourcesView : ContextView<ResourcesContext>
{
    const int RESOURCE_SLOT_WIDTH = 158;
    public GameObject EndOfSlots;
    public ResourcePanelView ResourceSlotPrefab;

    void Start()
    {
        BindWith(GameController.CurrentGameContext().ResourcesContext);

        // EndOfSlots is detached around the DeleteAllChildren call and reattached afterwards, so
        // it is not among the children during that call.
        EndOfSlots.transform.SetParent(null);
        gameObject.DeleteAllChildren();
        EndOfSlots.transform.SetParent(this.transform);


        int cnt = 0;
        foreach (var resource in GetContext().Resources)
        {
            var view = Instantiate(ResourceSlotPrefab);
            view.name = "ResourcePanelView_" + resource.ID;
            view.BindWith(resource);

            view.transform.SetParent(transform);
            // Initial slots sit at x = 0, 158, 316, and so on.
            view.transform.localPosition = new Vector3(cnt, 0);
            view.transform.localScale = Vector3.one;
            cnt += RESOURCE_SLOT_WIDTH;

            resource.SubscribeView(this);
        }

        EndOfSlots.transform.SetAsLastSibling();
    }

    protected override void UpdateState()
    {
        int cnt = 0;

        foreach (Transform child in transform)
        {
            if (child.gameObject == EndOfSlots)
            {
                continue;
            }

            var panelView = child.GetComponent<ResourcePanelView>();

            // A panel with no bound context is logged by name and left where it is.
            if (panelView.GetContext() == null)
            {
                Debug.Log(panelView.name);
                continue;
            }

            if (panelView.GetContext().IsUnlocked == false)
            {
                continue;
            }

            // Locked panels leave no gap. With three panels and the middle one locked, the third
            // moves to x = 158 and EndOfSlots lands at 158 + 158 + 42 = 358.
            child.localPosition = new Vector3(cnt, -2);

            cnt += RESOURCE_SLOT_WIDTH;
        }

        EndOfSlots.transform.localPosition = new Vector3(cnt + 42, -2);

    }
}
