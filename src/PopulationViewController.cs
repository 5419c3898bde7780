/*
 * Drives the population panel of the game screen, bound to the current game context: free-worker
 * cards, the current-building card, slot and button tooltips, and the add and kill worker buttons.
 * UpdateState reads population, busy workers, food and UI lock flags and sets every widget from
 * them. It also rebuilds the localized tooltips of the bottom-bar buttons into UIState unless a
 * tooltip is locked. Killing the last free worker plays a sound and queues a fade. The wasKilled
 * flag keeps UpdateState off the worker cards until the queued callback clears it and asks for a
 * refresh.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Text;

public class PopulationViewController : ContextView<GameContext>
{
    public GameObject FixedWorkerCards;
    public TextWithBg FreeWorkersCount;
    public ButtonWithTooltip AddWorkerButton;
    public ButtonWithTooltip KillWorkerButton;
    public ButtonWithTooltip AddWarriorButton;
    public ButtonWithTooltip KillWarriorButton;
    public TooltipView WorkerSlotTooltip;
    public TooltipView BuilderSlotTooltip;
    public GameObject SmallCardBg;
    public GameObject BigCardBg;
    public CurrentBuildingView currentBuildingView;

    /// <summary>
    /// Taken from FixedWorkerCards in Start, so Start must run before UpdateState or KillWorker use
    /// it.
    /// </summary>
    FadeController workerFadeController;

    public PopulationViewController()
        : base()
    {
    }

    /// <summary>
    /// True from WorkerKilled until its queued callback runs, so a refresh during the fade cannot
    /// show or hide the worker cards mid-animation.
    /// </summary>
    bool wasKilled;

    /// <summary>
    /// Starts a 0.3 s fade and waits the same 0.3 s, so the coroutine ends when the fade does.
    /// </summary>
    IEnumerator FadeOut()
    {
        workerFadeController.FadeOut(0.3f);
        yield return new WaitForSeconds(0.3f);
    }

    public void WorkerKilled()
    {
        wasKilled = true;

        SoundSystem soundCtrl = new SoundSystem();
        soundCtrl.Play("worker_disappear");

        EffectQueue.Add(FadeOut);
        // Queued after the fade, this entry clears the flag and marks the view dirty, so the card
        // state is recomputed from the new worker counts.
        EffectQueue.Add(null, ()=>
        {
            wasKilled = false;
            MarkDirty();
        });
    }

	// Use this for initialization
	void Start () 
    {
        // Binding comes first because every GetContext call below needs the context.
        BindWith(GameController.CurrentGameContext());
        workerFadeController = FixedWorkerCards.GetComponent<FadeController>();

        // Registers this view with the food resource context; CreateWorker notifies the same
        // subscribers, and the add-worker button and price colour depend on food.
        GameContext.Current.ResourcesContext["food"].SubscribeView(this);
	}

    protected override void UpdateState()
    {
        if(!wasKilled)
        {
            // Example: population 5 with 3 busy gives 2 free, so the cards show and the count
            // label reads 2. With 1 free the cards show but the label is hidden. With 0 free the
            // cards are hidden.
            int freeWorkers = GetContext().Population - GetContext().BusyWorkers;
            if(freeWorkers > 0)
            {
                workerFadeController.Show();
            }
            else
            {
                workerFadeController.Hide();
            }
            FreeWorkersCount.gameObject.SetActive(freeWorkers > 1);
            FreeWorkersCount.text = freeWorkers.ToString();
        }


        // The big background is used while a building is current, the small one otherwise.
        bool shown = GetContext().CurrentBuilding != null;
        BigCardBg.SetActive(shown);
        SmallCardBg.SetActive(!shown);

        if (shown)
        {
            // Rebinds only when the building has changed; unsubscribing first keeps the view from
            // staying attached to the old building.
            if (GetContext().CurrentBuilding != currentBuildingView.GetContext())
            {
                currentBuildingView.Unsubscribe();
                currentBuildingView.BindWith(GetContext().CurrentBuilding);
            }
        }

        // A locked slot tooltip shows text taken from UIState and is pinned; unlocked, it is only
        // released.
        if (GetContext().UIState.WorkerSlotTooltipLocked)
        {
            WorkerSlotTooltip.text = GetContext().UIState.WorkerSlotTooltip;
            WorkerSlotTooltip.Lock();
        }
        else
        {
            WorkerSlotTooltip.Unlock();
        }

        if (GetContext().UIState.BuilderSlotTooltipLocked)
        {
            BuilderSlotTooltip.text = GetContext().UIState.BuilderSlotTooltip;
            BuilderSlotTooltip.Lock();
        }
        else
        {
            BuilderSlotTooltip.Unlock();
        }

        float workerPrice = GetContext().WorkerPrice;

        // Needs enough food and no UI lock. Example: price 10 with 9 food disables the button.
        AddWorkerButton.Interactable = GetContext().ResourcesContext["food"].Count >= workerPrice && !GetContext().UIState.CreateWorkerLocked;

        // Interactable is set before the tooltip because GetAddWorkerTooltip reads it for its can
        // or cannot line.
        if(GetContext().UIState.CreateWorkerTooltipLocked)
        {
            AddWorkerButton.LockTooltip();
            AddWorkerButton.TooltipText = GetContext().UIState.CreateWorkerTooltip;
        }
        else
        {
            AddWorkerButton.UnlockTooltip();
            AddWorkerButton.TooltipText = GetAddWorkerTooltip();
        }

        // Requires more than one worker, so the population can never be killed down to zero from
        // this button.
        KillWorkerButton.Interactable = (GetContext().Population > 1) && !GetContext().UIState.DeleteWorkerLocked;

        if(GetContext().UIState.DeleteWorkerTooltipLocked)
        {
            KillWorkerButton.LockTooltip();
            KillWorkerButton.TooltipText = GetContext().UIState.DeleteWorkerTooltip;
        }
        else
        {
            KillWorkerButton.UnlockTooltip();
            KillWorkerButton.TooltipText = GetKillWorkerTooltip();
        }



        // Each bottom-bar tooltip not locked is rebuilt as a title line plus one short line. It is
        // stored in UIState only when it differs from the value already there.
        StringBuilder sb = new StringBuilder();
        if(!GetContext().UIState.CityButtonTooltipLocked)
        {
            sb.AppendLine(LocalizationManager.Get("ui_bottom_city_title"));
            // Uses the _2 text when the city is the map on show, _1 otherwise.
            sb.Append(LocalizationManager.Get(GetContext().GetCurrentMapContext() == GetContext().City ? "ui_bottom_city_short_2" : "ui_bottom_city_short_1"));
            if(GetContext().UIState.CityButtonTooltip != sb.ToString())
            {
                GetContext().UIState.CityButtonTooltip = sb.ToString();
            }
        }

        if(!GetContext().UIState.EgyptButtonTooltipLocked)
        {
            sb = new StringBuilder();
            sb.AppendLine(LocalizationManager.Get("ui_bottom_egypt_title"));
            // A locked Egypt button gets the locked text in place of the map-dependent one.
            if (!GetContext().UIState.EgyptButtonLocked)
            {
                sb.Append(LocalizationManager.Get(GetContext().GetCurrentMapContext() == GetContext().Egypt ? "ui_bottom_egypt_short_2" : "ui_bottom_egypt_short_1"));
            }
            else
            {
                sb.Append(LocalizationManager.Get("ui_bottom_egypt_locked"));
            }
            if(GetContext().UIState.EgyptButtonTooltip != sb.ToString())
            {
                GetContext().UIState.EgyptButtonTooltip = sb.ToString();
            }
        }

        if(!GetContext().UIState.CultsButtonTooltipLocked)
        {
            sb = new StringBuilder();
            sb.AppendLine(LocalizationManager.Get("ui_bottom_cults_title"));
            sb.Append(LocalizationManager.Get(!GetContext().UIState.CultsButtonLoked ? "ui_bottom_cults_short" : "ui_bottom_cults_locked"));
            if (GetContext().UIState.CultsButtonTooltip != sb.ToString())
            {
                GetContext().UIState.CultsButtonTooltip = sb.ToString();
            }
        }

        if (!GetContext().UIState.TechsButtonTooltipLocked)
        {
            sb = new StringBuilder();
            sb.AppendLine(LocalizationManager.Get("ui_bottom_tech_title"));
            sb.Append(LocalizationManager.Get(!GetContext().UIState.TechsButtonLocked ? "ui_bottom_tech_short" : "ui_bottom_tech_locked"));
            if (GetContext().UIState.TechsButtonTooltip != sb.ToString())
            {
                GetContext().UIState.TechsButtonTooltip = sb.ToString();
            }
        }

        if (!GetContext().UIState.BuildingsButtonTooltipLocked)
        {
            sb = new StringBuilder();
            sb.AppendLine(LocalizationManager.Get("ui_bottom_build_title"));
            sb.Append(LocalizationManager.Get(!GetContext().UIState.BuildingsButtonLocked ? "ui_bottom_build_short" : "ui_bottom_build_locked"));
            if (GetContext().UIState.BuildingsButtonTooltip != sb.ToString())
            {
                GetContext().UIState.BuildingsButtonTooltip = sb.ToString();
            }
        }

        if(!GetContext().UIState.MenuButtonTooltipLocked)
        {
            sb = new StringBuilder();
            sb.AppendLine(LocalizationManager.Get("ui_bottom_menu_title"));
            sb.Append(LocalizationManager.Get("ui_bottom_menu_short"));
            if (GetContext().UIState.MenuButtonTooltip != sb.ToString())
            {
                GetContext().UIState.MenuButtonTooltip = sb.ToString();
            }
        }
    }

    /// <summary>
    /// Builds four lines: title, can or cannot, a description chosen by whether population exceeds
    /// one, and the bonus text with argument 1.
    /// </summary>
    string GetKillWorkerTooltip()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(LocalizationManager.Get("ui_kill_worker_title"));
        sb.AppendLine(KillWorkerButton.Interactable ? LocalizationManager.Get("ui_can_be_done") : LocalizationManager.Get("ui_can_not_be_done"));
        sb.AppendLine(GetContext().Population > 1 ? LocalizationManager.Get("ui_can_kill_worker_description") : LocalizationManager.Get("ui_can_not_kill_worker_description"));
        sb.Append(LocalizationManager.Get("ui_kill_worker_bonus", 1));

        return sb.ToString();
    }

    string GetAddWorkerTooltip()
    {
        float workerPrice = GetContext().WorkerPrice;
        StringBuilder sb = new StringBuilder();
        sb.AppendLine(LocalizationManager.Get("ui_create_worker_title"));
        sb.AppendLine(AddWorkerButton.Interactable ? LocalizationManager.Get("ui_can_be_done") : LocalizationManager.Get("ui_can_not_be_done"));
        // Arguments: {2} is the localized price label, {0} the colour (white if food covers the
        // price, red if not), {1} the price. Example: price 10 with 4 food gives the price label,
        // then 10 in red, then the spike icon.
        sb.AppendFormat("{2}: <color={0}>{1}</color><icon=spike/>\n", GetContext().ResourcesContext["food"].Count >= workerPrice ? "white" : "red", workerPrice, LocalizationManager.Get("ui_price"));
        sb.AppendLine(LocalizationManager.Get("ui_create_worker_description"));
        sb.Append(LocalizationManager.Get("ui_create_worker_bonus", 1));

        return sb.ToString();
    }

    /// <summary>
    /// Does nothing on a null or identical holder, or if the source cannot give up a worker.
    /// </summary>
    public void MoveWorker(ICardHolder from, ICardHolder to)
    {
        if(from == null || to == null)
        {
            return;
        }

        if(from == to)
        {
            return;
        }

        if(!from.RemoveWorker())
        {
            return;
        }

        // If the target refuses, the worker goes back to the source, and only a failed return is
        // logged. The view is marked dirty even after such a rollback.
        if(!to.AddWorker())
        {
            if(!from.AddWorker())
            {
                Debug.LogError("Error while moving worker");
            }
        }

        MarkDirty();
    }

    public void CreateWorker()
    {
        GetContext().CreateWorker();
        // Notifying food subscribers, this view among them, refreshes the button states after the
        // worker is made.
        GameContext.Current.ResourcesContext["food"].NotifySubscribers();
    }

    public void KillWorker()
    {
        GetContext().KillWorker();

        // Counted after the kill so it reflects the new population.
        int freeWorkers = GetContext().Population - GetContext().BusyWorkers;

        // The fade runs only when the cards are still visible and no free worker is left;
        // otherwise the next UpdateState handles the cards.
        if(freeWorkers == 0 && FixedWorkerCards.activeSelf)
        {
            WorkerKilled();
        }
    }

    /// <summary>
    /// Warriors are handled entirely by the context; this view does not refresh anything for them.
    /// </summary>
    public void CreateWarrior()
    {
        GetContext().AddWarrior();
    }

    public void KillWarrior()
    {
        GetContext().KillWarrior();
    }
}
