/*
 * Starts the game scene and runs turns. Awake sets up the event system and creates a new
 * GameContext that other code reads through static accessors. Start binds the turn view, creates
 * the GameEventController and queues the functions, globals and calendar events. AfterStart then
 * starts the waiting events and centres the camera. Update does nothing until that setup finishes,
 * skips one more frame, and after that runs the event controller's update every frame and handles
 * the F5 and F9 keys. Turn advances the context between event steps and schedules Autosave for
 * when the effect queue finishes.
 */
using System.Collections;
using UnityEngine;

public class GameController : MonoBehaviour
{
    private static GameContext _currentGameContext = null;
    private static GameController _gameController;

    private GameEventController gameEventController;
    public NextTurnPanelView TurnView;
    bool firstRun;
    bool initialized;
    AsyncOperation unloadAssetsOperation;
    float timeSinceLastGC;

    public static GameContext CurrentGameContext()
    {
        return _currentGameContext;
    }

    public static GameController CurrentGameController()
    {
        return _gameController;
    }

    void Awake()
    {
        GameEventProvider.InitEventSystem();
        _currentGameContext = new GameContext();
        _gameController = this;
        _currentGameContext.Init();
    }

    void Start()
    {
        firstRun = true;
        initialized = false;
        TurnView.BindWith(_currentGameContext);
        _currentGameContext.OnTurn += TurnView.OnTurn;
        TurnView.OnTurn();
        gameEventController = new GameEventController(GameEventProvider.GetAllEvents());
        gameEventController.InitEvents();
        // AddEventToQueueSingle queues an event only if it is missing from the map or has never
        // run. A loaded game whose events already ran therefore does not queue them again.
        gameEventController.AddEventToQueueSingle("functions");
        gameEventController.AddEventToQueueSingle("globals");
        gameEventController.AddEventToQueueSingle("calendar");
        StartCoroutine(AfterStart());
    }

    IEnumerator AfterStart() {
        // Waiting events are started before the controller subscribes to the context.
        yield return gameEventController.CheckEvents();
        gameEventController.BindWith(_currentGameContext);
        // The first Step is called here only on turn 1. On later turns Turn calls Step after
        // NextTurn.
        if (GameContext.Current.Turn == 1)
        {
            gameEventController.Step();
        }
        _currentGameContext.NotifySubscribers();
        MapDragController mdc = FindObjectOfType<MapDragController>();
        mdc.LookToImmediately(CurrentGameContext().City.Cells["NC6"].Position, "city", 1);
        mdc.SaveCamera();
        initialized = true;
        yield return null;
    }

    void Update()
    {
        if (!initialized) {
            return;
        }
        // The first frame after initialization is skipped, so the per-frame event update starts
        // one frame later.
        if (firstRun)
        {
            firstRun = false;
            return;
        }
        // A coroutine is started every frame. The controller's Update only does a full pass when
        // it has been marked dirty.
        StartCoroutine(gameEventController.Update());
        if (Input.GetKeyUp(KeyCode.F5))
        {
            GameStateController.Quicksave();
        }
        if (Input.GetKeyUp(KeyCode.F9))
        {
            GameStateController.Quickload();
        }
    }

    public void Turn() {
        //Unloading previous events
        gameEventController.LaterStep();
        // Contexts that ended are closed and their successors are queued before the turn number
        // changes.
        gameEventController.CheckFinished();
        //Do General Turn
        _currentGameContext.NextTurn();
        gameEventController.CheckFinished();
        //Load new events
        gameEventController.Step();
        //Reload camera control state
        MapDragController mdc = FindObjectOfType<MapDragController>();
        mdc.RestoreCamera();
        // Autosave removes itself from QueueFinished when it runs, so this subscription fires
        // once, after this turn's effects finish.
        EffectQueue.QueueFinished += Autosave;

        Resources.UnloadUnusedAssets();
    }

    public static void Autosave() {
        // freq = 0 means no save. Because freq > 0 is checked first, the Never setting never
        // computes a modulo by zero. With Every5Turns, turn 15 gives 15 % 5 == 0 and saves, while
        // turn 16 does not.
        int freq = 0;
        switch (GlobalState.Instance.AutosaveFrequency) {
            case AutosaveFreq.Never:
                break;
            case AutosaveFreq.EveryTurn:
                freq = 1;
                break;
            case AutosaveFreq.Every2Turns:
                freq = 2;
                break;
            case AutosaveFreq.Every5Turns:
                freq = 5;
                break;
            case AutosaveFreq.Every10Turns:
                freq = 10;
                break;
            case AutosaveFreq.Every20Turns:
                freq = 20;
                break;
            // Any other value falls back to saving every 5 turns.
            default:
                freq = 5;
                break;
        }
        if (freq > 0 && _currentGameContext.Turn % freq == 0) {
            GameStateController.Autosave();
        }
        EffectQueue.QueueFinished -= Autosave;
    }

    public void SwitchToEgypt() {
        _currentGameContext.SwitchToEgypt();
    }
    public void SwitchToCity() {
        _currentGameContext.SwitchToCity();
    }
}
