/*
 * Facade over the game's UI, built around one GameEvent held through a WeakEventWrapper. Screen
 * toggles find the matching scene controller with FindObjectOfType on each call. Button tooltips
 * and locks are written into GameContext.Current.UIState by a lowercased string id. Dialogs,
 * battles, camera moves, full-screen images and queued callbacks are forwarded to their
 * controllers together with the event read from the wrapper. Because nothing is cached, each call
 * acts on the scene and game context current at that moment.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIProxy
{
    /// <summary>
    /// Holds the event this proxy was created for. Every call that needs the event reads it through
    /// Get at call time.
    /// </summary>
    private WeakEventWrapper currentEventWrapper;

    public UIProxy(GameEvent ge)
    {
        this.currentEventWrapper = new WeakEventWrapper(ge);
    }

    #region city/egypt buttons

    public void SwitchToEgypt()
    {
        GameContext.Current.SwitchToEgypt();
    }

    public void SwitchToCity()
    {
        GameContext.Current.SwitchToCity();
    }
    #endregion

    #region techs
    public void OpenTechs()
    {
        // Looked up on every call rather than stored, so it finds whichever TechController the
        // current scene holds. Opening goes through ShowInQueue, while closing calls Hide
        // directly.
        UIController view = GameObject.FindObjectOfType<TechController>();
        view.ShowInQueue();
    }

    public void CloseTechs()
    {
        UIController view = GameObject.FindObjectOfType<TechController>();
        view.Hide();
    }
    #endregion

    #region buildings
    public void OpenBuildings()
    {
        // Same pattern as the techs pair, applied to the BuildController.
        UIController view = GameObject.FindObjectOfType<BuildController>();
        view.ShowInQueue();
    }

    public void CloseBuildings()
    {
        UIController view = GameObject.FindObjectOfType<BuildController>();
        view.Hide();
    }
    #endregion

    #region cults
    public void OpenCults()
    {
        // Same pattern again, applied to the CultController.
        UIController view = GameObject.FindObjectOfType<CultController>();
        view.ShowInQueue();
    }

    public void CloseCults()
    {
        UIController view = GameObject.FindObjectOfType<CultController>();
        view.Hide();
    }
    #endregion


    #region pause menu
    public void OpenPauseMenu()
    {
        // Shows the pause menu by activating the GameMenuController's MenuCanvas; ClosePauseMenu
        // deactivates the same canvas.
        GameObject.FindObjectOfType<GameMenuController>().MenuCanvas.gameObject.SetActive(true);
    }

    public void ClosePauseMenu()
    {
        GameObject.FindObjectOfType<GameMenuController>().MenuCanvas.gameObject.SetActive(false);
    }
    #endregion
    #region new-main
    public void NewGame()
    {
        GameStateController.NewGame();
    }

    public void BackToMainMenu()
    {
        GameStateController.Exit();
    }
    #endregion


    #region UI
    public void SetTurnButtonTooltip(string text)
    {
        // The turn button tooltip goes through the generic SetTooltip with the id "turn".
        SetTooltip("turn", text);
    }

    public void SetTurnButtonTextKey(string text)
    {
        // Stores the given value as a key on the UI state; no localization is done here.
        GameContext.Current.UIState.TurnButtonKey = text;
    }

    public void SetTurnButtonLocked(bool locked)
    {
        // A string id selects the private SetButtonLocked overload, not the public index overload
        // used for dialog buttons.
        SetButtonLocked("turn", locked);
    }
    #endregion
    
    #region eventIcons

    public void AddEffect(GameEvent e, string icon, string background, string callback, string tooltip = "")
    {
        // Effects and notifications are registered with UserInterfaceProvider against the passed
        // event. The callback is passed as a name string, and the tooltip defaults to empty.
        UserInterfaceProvider.AddEffect(e, icon, background, callback, tooltip);
    }

    public void AddNotification(GameEvent e, string icon, string background, string callback, string tooltip = "")
    {
        UserInterfaceProvider.AddNotification(e, icon, background, callback, tooltip);
    }

    public void DeleteEffect(GameEvent e)
    {
        UserInterfaceProvider.DeleteEffect(e);
    }

    public void HideTooltipForEffect(GameEvent e)
    {
        UserInterfaceProvider.HideTooltipForEffect(e);
    }

    public void DeleteNotification(GameEvent e)
    {
        UserInterfaceProvider.DeleteNotification(e);
    }

    #endregion

    #region event dialogs
    public void CreateDialog(GameEvent e, string header, string message, string frescID, string frescoType = "top")
    {
        // CreateDialog takes the event as an argument, while both ShowDialog overloads take it
        // from the wrapper.
        EventDialogController.CreateDialog(e, header, message, frescID, frescoType);
    }

    public void AddCloseButton()
    {
        EventDialogController.AddCloseButton();
    }

    /// <summary>
    /// close defaults to true and is_locked to false; both are forwarded unchanged.
    /// </summary>
    public void AddButton(string text, string tooltip, string callbackName, bool close = true, bool is_locked = false)
    {
        EventDialogController.AddButton(text, tooltip, callbackName, close, is_locked);
    }

    public void ShowDialog(string header, string message, string frescID, string frescoType = "top")
    {
        EventDialogController.ShowDialog(currentEventWrapper.Get(), header, message, frescID, frescoType);
    }

    /// <summary>
    /// Locks a dialog button by its index. Kept separate from the string overload below, which
    /// locks HUD buttons in the UI state.
    /// </summary>
    public void SetButtonLocked(int index, bool locked = true)
    {
        EventDialogController.SetLocked(index, locked);
    }

    public void HideDialog()
    {
        EventDialogController.HideDialog();
    }

    public void ShowDialog()
    {
        // Passes only the wrapped event to DisplayCurrent, with no header, message or fresco.
        EventDialogController.DisplayCurrent(currentEventWrapper.Get());
    }

    public void SetRightFresc(string frescId)
    {
        EventDialogController.DialogController.SetRightFresc(frescId);
    }
    #endregion 

    public void LockButton(string buttonName)
    {
        // Unknown names fall through the switch in SetButtonLocked and change nothing.
        SetButtonLocked(buttonName, true);
    }

    public void UnlockButton(string buttonName)
    {
        SetButtonLocked(buttonName, false);
    }

    public void SetTooltip(string id, string tooltip)
    {
        UIContext ui = GameContext.Current.UIState;

        // Ids are lowercased before matching, so "Turn" and "TURN" both reach the turn case. An
        // unknown id is ignored, and a null id throws at ToLower.
        id = id.ToLower();
        switch (id)
        {
            case "turn":
                ui.TurnButtonTooltip = tooltip;
                break;
            case "city":
                ui.CityButtonTooltip = tooltip;
                break;
            case "egypt":
                ui.EgyptButtonTooltip = tooltip;
                break;
            case "cults":
                ui.CultsButtonTooltip = tooltip;
                break;
            case "techs":
                ui.TechsButtonTooltip = tooltip;
                break;
            case "buildings":
                ui.BuildingsButtonTooltip = tooltip;
                break;
            case "menu":
                ui.MenuButtonTooltip = tooltip;
                break;
            case "add_worker":
                ui.CreateWorkerTooltip = tooltip;
                break;
            case "del_worker":
                ui.DeleteWorkerTooltip = tooltip;
                break;
            case "riot":
                ui.RiotTooltip = tooltip;
                break;
            case "raid":
                ui.RaidTooltip = tooltip;
                break;
            case "worker_slot":
                ui.WorkerSlotTooltip = tooltip;
                break;
            case "builder_slot":
                ui.BuilderSlotTooltip = tooltip;
                break;
            default:
                break;
        }
    }

    private void SetButtonLocked(string id, bool locked)
    {
        UIContext ui = GameContext.Current.UIState;

        // Covers nine ids, fewer than SetTooltip. riot, raid, worker_slot and builder_slot have no
        // button lock and fall to the default case.
        id = id.ToLower();
        switch (id)
        {
            case "turn":
                ui.TurnButtonLocked = locked;
                break;
            case "city":
                ui.CityButtonLocked = locked;
                break;
            case "egypt":
                ui.EgyptButtonLocked = locked;
                break;
            case "cults":
                ui.CultsButtonLoked = locked;
                break;
            case "techs":
                ui.TechsButtonLocked = locked;
                break;
            case "buildings":
                ui.BuildingsButtonLocked = locked;
                break;
            case "menu":
                ui.MenuButtonLocked = locked;
                break;
            case "add_worker":
                ui.CreateWorkerLocked = locked;
                break;
            case "del_worker":
                ui.DeleteWorkerLocked = locked;
                break;
            default:
                break;
        }
    }

    public void SetTooltipLocked(string id, bool locked)
    {
        UIContext ui = GameContext.Current.UIState;

        // Accepts the same thirteen ids as SetTooltip, lowercased the same way. It writes each
        // tooltip's locked flag, which is a field separate from the button lock.
        id = id.ToLower();
        switch (id)
        {
            case "turn":
                ui.TurnButtonTooltipLocked = locked;
                break;
            case "city":
                ui.CityButtonTooltipLocked = locked;
                break;
            case "egypt":
                ui.EgyptButtonTooltipLocked = locked;
                break;
            case "cults":
                ui.CultsButtonTooltipLocked = locked;
                break;
            case "techs":
                ui.TechsButtonTooltipLocked = locked;
                break;
            case "buildings":
                ui.BuildingsButtonTooltipLocked = locked;
                break;
            case "menu":
                ui.MenuButtonTooltipLocked = locked;
                break;
            case "add_worker":
                ui.CreateWorkerTooltipLocked = locked;
                break;
            case "del_worker":
                ui.DeleteWorkerTooltipLocked = locked;
                break;
            case "riot":
                ui.RiotTooltipLocked = locked;
                break;
            case "raid":
                ui.RaidTooltipLocked = locked;
                break;
            case "worker_slot":
                ui.WorkerSlotTooltipLocked = locked;
                break;
            case "builder_slot":
                ui.BuilderSlotTooltipLocked = locked;
                break;
            default:
                break;
        }
    }

    public void MoveCameraTo(float x, float y, string map = "current", float scale = 1f)
    {
        MapDragController dragController = GameObject.FindObjectOfType<MapDragController>();
        // The float overload builds a Vector3 with z = 0 and, like the Vector3 overload, passes
        // the wrapped event to LookTo. map defaults to "current" and scale to 1.
        dragController.LookTo(currentEventWrapper.Get(), new Vector3(x, y),map, scale);
    }

    public void MoveCameraTo(Vector3 pos, string map = "current", float scale = 1f)
    {
        MapDragController dragController = GameObject.FindObjectOfType<MapDragController>();
        dragController.LookTo(currentEventWrapper.Get(), pos, map, scale);
    }

    public void MoveCameraToAsync(Vector3 pos, string map = "current", float scale = 1f)
    {
        MapDragController dragController = GameObject.FindObjectOfType<MapDragController>();
        // The Async variants call LookToAsync without any event, unlike the LookTo overloads.
        dragController.LookToAsync(pos, map, scale);
    }

    public void MoveCameraTo(CellContext cell, float scale = 1f)
    {
        MapDragController dragController = GameObject.FindObjectOfType<MapDragController>();
        dragController.LookTo(currentEventWrapper.Get(), cell, scale);
    }

    public void MoveCameraToAsync(CellContext cell, float scale = 1f)
    {
        MapDragController dragController = GameObject.FindObjectOfType<MapDragController>();
        dragController.LookToAsync(cell, scale);
    }

    #region battle

    public void BattlePreparation(
    GameEvent e,
    string battle_header,
    string preparation_fresc,
    string descr,
    string forecast,
    string player_name,
    string enemy_name,
    string player_icon,
    string enemy_icon,
    float player_strength,
    float enemy_strength,
    string attack_text,
    string attack_callback,
    string cancel_text,
    string cancel_callback)
    {
        // Forwards every argument unchanged and in the same order. Unlike the other battle calls,
        // the event comes from the caller, not the wrapper.
        EventDialogController.DialogController.BattlePreparation(
  e,
  battle_header,
  preparation_fresc,
  descr,
  forecast,
  player_name,
  enemy_name,
  player_icon,
  enemy_icon,
  player_strength,
  enemy_strength,
  attack_text,
  attack_callback,
  cancel_text,
  cancel_callback);
    }

    public void BattleStart(string battle_name, string player_fresc, string enemy_fresc, string finish_callback, string cancel_callback, float step_time = 3f)
    {
        // The event comes from the wrapper here. step_time defaults to 3 and is passed on
        // unchanged.
        EventDialogController.DialogController.BattleStart(
            currentEventWrapper.Get(),
            battle_name,
            player_fresc,
            enemy_fresc,
            finish_callback,
            cancel_callback,
            step_time);
    }

    public void BattleResult(string header, string fresc_id, string message, string callback = "")
    {
        // callback defaults to an empty string.
        EventDialogController.DialogController.BattleShowResult(
            currentEventWrapper.Get(),
            header,
            fresc_id,
            message,
            callback);
    }

    public void BattleHide()
    {
        EventDialogController.DialogController.BattleHide();
    }
    #endregion

    #region layout show/hide

    public void ShowFullScreen(string image_name, string text, float text_x, float text_y, int text_size = 50)
    {
        FullScreenController controller = GameObject.FindObjectOfType<FullScreenController>();
        // text_size defaults to 50. The wrapped event goes along with the image name, the text and
        // its position.
        controller.Show(currentEventWrapper.Get(), image_name, text, text_x, text_y, text_size);
    }
    #endregion


    /// <summary>
    /// Показывает popup-диалог, содержащий список бонусов,
    /// их сумму и тд, вызывается в первый день игры в главном
    /// преторианце
    /// </summary>
    public void CreateScoresDialog(StartBonusContext firstBonus, 
        StartBonusContext secondBonus,
        StartBonusContext thirdBonus, 
        StartBonusContext fourthBonus,
        string fresc, 
        int prologueSumBonus,
        int totalResult, 
        int maximum,
        string whoAreYou)
    {
        // The four start bonuses, the fresco, the sums and the limit are forwarded in order after
        // the wrapped event.
        EventDialogController.DialogController.CreateScoresDialog(
            currentEventWrapper.Get(),
            firstBonus, secondBonus,
            thirdBonus, fourthBonus,
            fresc, prologueSumBonus,
            totalResult, maximum, whoAreYou);
    }

    public void AddQuesRow(string name, string type)
    {
        // Forwards to the dialog controller's AddQuestRow.
        EventDialogController.DialogController.AddQuestRow(name, type);
    }

    public void ShowExtraIcon(string icon, string tooltip)
    {
        EventDialogController.DialogController.ShowExtraIcon(icon,tooltip);
    }

    #region URL/rating
    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public void SetRated()
    {
        // Records in the global state both that the game was rated and the version it was rated
        // at, taken from GlobalConfig.
        GlobalState.Instance.WasEverRated = true;
        GlobalState.Instance.LastRatedVersion = GlobalConfig.Instance.Version;
    }
    #endregion

    public void ExecuteInQueue(string callback)
    {
        // The wrapper is read twice. The first read supplies the owner passed to EffectQueue.Add
        // when queueing. The second happens inside the lambda when the queue runs it, so the
        // callback name is resolved on whatever Get returns at that later time.
        EffectQueue.Add(currentEventWrapper.Get(),
            () => 
            {
                currentEventWrapper.Get().SafeCall(callback);
            });
    }
}
