/*
 * Shows the building task in progress: worker card and animation, turns left, production cost,
 * worker count and a detailed tooltip. As a card holder, it lets CardController drag a worker out
 * when at least one is assigned. AddWorker and RemoveWorker change the task's WorkersCount within
 * zero and Capacity, and report whether it changed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Text;


public class CurrentBuildingView : ContextView<BuildingTaskContext>, ICardHolder{
    public TextWithBg TimeLabel;
    public TextWithBg ProductionLabel;
    public Image BuildignIcon;
    public GameObject WorkerCard;
    public TextWithBg WorkersCountLabel;
    public Image WorkerBackground;
    public CardController cardController;
    [SerializeField]
    public List<WorkerAnimationEditor> KeysAndAnimations = new List<WorkerAnimationEditor>();
    /// <summary>
    /// Static, so it is shared by every instance. Each Start clears it and refills it from that
    /// instance's list, so the last instance to start decides its contents, and a duplicate key in
    /// one list makes Add throw.
    /// </summary>
    static Dictionary<string, RuntimeAnimatorController> Animations;
    
    public AnimatorOverrideController animatorController;
    public GameObject workerController;
    public TooltipView Tooltip;

    void Start(){
        cardController = FindObjectOfType<CardController>();
        if (Animations == null) {
            Animations = new Dictionary<string, RuntimeAnimatorController>();
        }
        Animations.Clear();
        foreach (var ka in KeysAndAnimations) {
            Animations.Add(ka.Key, ka.Animation);
        }
    }

    protected override void InitState() {
        base.InitState();

        WorkerCard.SetActive(GetContext().WorkersCount > 0);
        // The first cell of the building level decides the worker background; if that cell is not
        // found, the previous sprite stays.
        var cc = GameContext.Current.FindCell(GetContext().BuildingLevel.Cells[0]);
        if (cc != null) {
            WorkerBackground.sprite = WorkerBackgroundProvider.GetSprite(cc.CellType.WorkerBackground);
        }
        BuildignIcon.sprite = BuildingIconProvider.GetIcon(GetContext().Building.ImageId);
    }

    protected override void UpdateState()
    {
        if (GetContext() == null) {
            WorkerCard.SetActive(false);
            return;
        }
        WorkerCard.SetActive(GetContext().WorkersCount > 0);
        // The level's Animation key must be in Animations, or the dictionary lookup throws.
        workerController.GetComponent<Animator>().runtimeAnimatorController = Animations[GetContext().BuildingLevel.Animation];
        // Example: Complexity 10 and Progress 3 leave 7; with 2 workers this becomes ceil(3.5) = 4
        // turns. With no workers, the raw 7 is shown.
        int turnsLeft = GetContext().Complexity - GetContext().Progress;
        if (GetContext().WorkersCount > 0) { turnsLeft = Mathf.CeilToInt((float)turnsLeft / GetContext().WorkersCount); }
        TimeLabel.text = turnsLeft.ToString();
        string pr = Mathf.Ceil(GetContext().Price).ToString();
        // With no workers, the label shows the per-worker price rounded up. With workers, it shows
        // the total as a red negative; for example, price 1.5 with 2 workers gives "-3".
        if (GetContext().WorkersCount > 0)
        {
            var workerProduction = Mathf.CeilToInt(GetContext().Price * GetContext().WorkersCount);
            pr = String.Format("<color=red>-{0}</color>", workerProduction);
        }

        ProductionLabel.text = pr;

        // The count label is hidden when only one worker fits, but its text is still updated.
        WorkersCountLabel.gameObject.SetActive(GetContext().Capacity > 1);
        WorkersCountLabel.text = String.Format("{0}/{1}", GetContext().WorkersCount, GetContext().Capacity);


        StringBuilder sb = new StringBuilder();
        sb.AppendLine(LocalizationManager.Get("workers_building_descr2", LocalizationManager.Get(GetContext().Building.Name)));
        // Progress and complexity are scaled by the price rounded up; for example, progress 3 at
        // price 1.5 uses 2 and gives 6.
        int o_progress = Mathf.CeilToInt(GetContext().Progress * Mathf.CeilToInt(GetContext().Price));
        int o_complexity = Mathf.CeilToInt(GetContext().Complexity * Mathf.CeilToInt(GetContext().Price));
        sb.AppendLine(LocalizationManager.Get("workers_uni_progress", o_progress, o_complexity));
        sb.AppendLine(LocalizationManager.Get("workers_uni_duration", turnsLeft));
        sb.Append(LocalizationManager.Get("workers_uni_productivity", Mathf.CeilToInt(GetContext().Price)));
        if (GetContext().Capacity > 1)
        {
            sb.Append("\n" + LocalizationManager.Get("workers_uni_limit", GetContext().Capacity));
        }
        Tooltip.text = sb.ToString();
    }

    /// <summary>
    /// Dragging starts only when there is a worker to take.
    /// </summary>
    void OnMouseDown() {
        if (GetContext() != null && GetContext().WorkersCount > 0) {
            cardController.OnStartMoving(this);
        }
    }

    public bool AddWorker() {
        var res = false;
        if (GetContext() != null && GetContext().WorkersCount < GetContext().Capacity) {
            var old_count = GetContext().WorkersCount;
            GetContext().WorkersCount++;
            // Compares the stored count before and after, so true means the count actually rose,
            // not merely that the increment ran.
            if (old_count < GetContext().WorkersCount) { res = true; }
        }
        return res;
    }

    public bool RemoveWorker() {
        var res = false;
        if (GetContext() != null && GetContext().WorkersCount > 0) {
            var old_count = GetContext().WorkersCount;
            GetContext().WorkersCount--;
            // Same check as AddWorker: true only if the stored count actually fell.
            if (old_count > GetContext().WorkersCount) { res = true; }
        }
        return res;
    }
}
