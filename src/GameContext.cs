/*
 * Holds the game's runtime state as contexts built from the loaded game model and drives the
 * end-of-turn sequence. Init must run after construction: it wraps each model collection, selects
 * the city map and restores a building that was in progress. NextTurn collects resources, advances
 * the three maps and the building, resets resources, completes the building if its progress
 * suffices, advances the icons, unloads dead events and moves the turn and year counters. Worker
 * and warrior counts change through named functions on the "functions" event, and other events are
 * queued through GameEventController.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// This class contains refenretnces to contexts which directly in game model.
public class GameContext : Context
{
    private GameModel gameModel;

    #region /* Model contexts */
    /// <summary>
    /// The map currently shown. Init sets it to City, and afterwards only the SwitchTo methods
    /// replace it.
    /// </summary>
    private MapContext MapContext;  //Текущий контекст

    public ResourcesContext ResourcesContext;
    public List<GameEventContext> ActiveEvents;
    public Dictionary<string, CultContext> Cults;
    public Dictionary<string, TribeCultContext> TribeCults;
    public Dictionary<string, CultResourceContext> CultResources;
    public Dictionary<string, DirectionContext> Directions;
    public Dictionary<string, TechContext> Techs;
    public Dictionary<string, BuildingContext> Buildings;
    public Dictionary<string, StartBonusContext> Bonuses;
    public IconsContext EventIcons;
    public IconsContext NotificationIcons;

    public UIContext UIState;

    public Dictionary<string, CellType> CellTypes;
    public MapContext City;
    public MapContext Egypt;
    public MapContext World;
    #endregion

    /// <summary>
    /// Returns whatever context GameController reports as current, so other contexts can reach the
    /// game without holding a reference to it.
    /// </summary>
    public static GameContext Current
    {
        get
        {
            return GameController.CurrentGameContext();
        }
    }

    public event UnityAction OnTurn;
    public event Action WorkerKilled;

    /// <summary>
    /// Only fetches the model; every context field stays null until Init is called.
    /// </summary>
    public GameContext()
    {
        gameModel = GameModelProvider.GetGameModel();
    }

    public override Guid ModelID()
    {
        return gameModel.ModelID;
    }

    public string SocialIcon
    {
        get
        {
            return gameModel.SocialIcon;
        }
        set
        {
            gameModel.SocialIcon = value;
            NotifySubscribers();
        }
    }

    public bool IsTutorialOn
    {
        get
        {
            return gameModel.IsTutorialOn;
        }
    }

    public string Username
    {
        get
        {
            return gameModel.Username;
        }
    }

    public Dictionary<int, List<string>> Tribes   // !< Game level 
    {
        get
        {
            return gameModel.Tribes;
        }
    }

    /// <summary>
    /// Not stored here: returns the event map held by the GameEventController singleton.
    /// </summary>
    public LazyEventDictionary Events
    {
        get
        {
            return GameEventController.Instance.Map;
        }
    }

    public int Turn     //!< Ход в игре.   Устанавливается сразу.
    {
        get
        {
            return gameModel.Turn;
        }
        set
        {
            gameModel.Turn = value;
            this.NotifySubscribers();
        }
    }

    public int Year
    {
        get
        {
            return gameModel.Year;
        }
    }

    public string CityName //!<Имя города.
    {
        get
        {
            return gameModel.CityName;
        }
    }

    public int Population                 //!<население.
    {
        get
        {
            return gameModel.Population;
        }
        set
        {
            // The overpopulation event is queued before the value is stored. Negative values are
            // clamped, so setting -3 stores 0.
            if (value > PopulationLimit)
            {
                GameEventController.Instance.AddEventToQueueSingle("general_overpopulation");
            }
            gameModel.Population = Mathf.Max(0, value);
            // When fewer people remain than are assigned to jobs, workers are pulled off cells one
            // at a time. For example, Population 5 with 8 busy workers calls ReleaseOneWorker
            // three times.
            if (Population < BusyWorkers)
            {
                // The shortfall is captured in i once, before the loop, because BusyWorkers is
                // recounted on every read and drops as workers are released.
                for (int i = BusyWorkers - Population, j = 0; j < i; j++)
                {
                    ReleaseOneWorker();
                }
            }
            NotifySubscribers();
        }
    }

    #region deprecated стиль, но используется в нашем UI
    public int BusyWorkers
    {
        get
        {
            return CountBusyWorkers();
        }
    }

    /// <summary>
    /// Sums the workers on the current building and on every City and Egypt cell; World cells are
    /// not counted. The total is rebuilt on each call instead of being stored.
    /// </summary>
    private int CountBusyWorkers()
    {
        int b = 0;
        if (CurrentBuilding != null)
        {
            b += CurrentBuilding.WorkersCount;
        }
        foreach (CellContext cell in City.Cells.Values)
        {
            b += cell.WorkersCount;
        }
        foreach (CellContext cell in Egypt.Cells.Values)
        {
            b += cell.WorkersCount;
        }
        return b;
    }
    #endregion

    public float Nilometer          //!< Уровень воды в Ниле (0 - 1)
    {
        get
        {
            return gameModel.Nilometer;
        }
        set
        {
            gameModel.Nilometer = value;
            NotifySubscribers();
        }
    }

    public float RiotChance         //!< Вероятность народного возмущения (0 - 1)
    {
        get
        {
            return gameModel.RiotChance;
        }
        set
        {
            gameModel.RiotChance = value;
            NotifySubscribers();
        }
    }

    #region Circus events

    internal void AddEvent(GameEvent ne)
    {
        gameModel.AllEvents.Add(ne);
    }

    #endregion

    public float RaidChance        //!< Вероятность налётов (0 - 1)
    {
        get
        {
            return gameModel.RaidChance;
        }
        set
        {
            gameModel.RaidChance = value;
            NotifySubscribers();
        }
    }

    public bool ShowRiotAndRaid    //!< Показывать ли инфу по вероятности бунтов и рейдов
    {
        get
        {
            return gameModel.ShowRiotAndRaid;
        }
        set
        {
            gameModel.ShowRiotAndRaid = value;
            NotifySubscribers();
        }
    }

    public int PopulationLimit   //!< Лимит населения.
    {
        get
        {
            return gameModel.PopulationLimit;
        }
        set
        {
            gameModel.PopulationLimit = value;
            // Compares the population against the new limit after storing it. Lowering the limit
            // below the current population runs the overpopulation event; raising the limit does
            // nothing extra.
            if (Population > value)
            {
                RunEvent("general_overpopulation");
            }
            NotifySubscribers();
        }
    }

    public BuildingTaskContext CurrentBuilding
    {
        get
        {
            return _currentBuilding;
        }
    }

    /// <summary>
    /// Returns early while a building is underway, so at most one building task exists at a time.
    /// The new task is stored both on the model and in the cached context, and its source is added
    /// to the "production" resource.
    /// </summary>
    public void StartBuilding(BuildingLevel level)      //!< Запустить строительство следущего этапа строительства.
    {
        if (CurrentBuilding != null)
        {
            return;
        }
        BuildingTask bt = new BuildingTask();
        bt.BuildingLevelId = level.ID;
        gameModel.CurrentBuilding = bt;
        this._currentBuilding = new BuildingTaskContext(bt);
        ResourcesContext["production"].AddSource(CurrentBuilding.Source);
        NotifySubscribers();
    }

    public void CancelCurrentBuilding()             //!< Отменить участие в строительстве здания.
    {
        // Requires a building in progress, since CurrentBuilding is dereferenced. The canceled
        // building's ID is set on the event after the event has been queued.
        RunEvent("!build_canceled");
        Events["!build_canceled"].Set("current_building_id", CurrentBuilding.Building.ID);
        ResourcesContext["production"].RemoveSource(CurrentBuilding.Source);
        gameModel.CurrentBuilding = null;
        _currentBuilding = null;
        NotifySubscribers();

    }

    private void TurnCurrentBuilding()
    {
        if (CurrentBuilding == null)
        {
            return;
        }
        CurrentBuilding.Turn();
        NotifySubscribers();

    }

    public void CheckCurrentBuilding()
    {
        if (CurrentBuilding == null)
        {
            return;
        }
        // Completes when progress reaches or passes complexity; for example, progress 10 against
        // complexity 10 finishes the building. The building's initialization values are written
        // onto the level's event before that event is queued. The level is then marked built, the
        // building moves to its next level, and the production source and task are cleared.
        if (CurrentBuilding.Progress >= CurrentBuilding.Complexity)
        {
            foreach (var kvp in CurrentBuilding.Building.InitializationMap)
            {
                Events[CurrentBuilding.BuildingLevel.EventId].Set(kvp.Key, kvp.Value);
            }
            // FindCell returns null if the level's first cell is on no map, and then RunEvent
            // queues the event without a cell.
            RunEvent(CurrentBuilding.BuildingLevel.EventId, FindCell(CurrentBuilding.BuildingLevel.Cells[0]));
            CurrentBuilding.BuildingLevel.Builded = true;
            CurrentBuilding.Building.NextLevel();
            ResourceContext.ContextForResource("production").NotifySubscribers();
            ResourcesContext["production"].RemoveSource(CurrentBuilding.Source);
            gameModel.CurrentBuilding = null;
            _currentBuilding = null;
            NotifySubscribers();
        }
    }

    /// <summary>
    /// Asks the "functions" event's CitizensCount function for the value. Returns 0 when the
    /// controller or that event is missing. The cast truncates the float result, so 4.9 becomes 4.
    /// </summary>
    public int CitizensCount      //!< Количество свободных работников.
    {
        get
        {
            if (GameEventController.Instance == null)
            {
                return 0;
            }
            var ge = GameEventController.Instance.GetEvent("functions");
            if(ge == null)
            {
                return 0;
            }
            return (int)ge.SafeCallWithFloat("CitizensCount", 0);
        }
    }

    /// <summary>
    /// Unlike CitizensCount, there are no null checks here, so the controller and the "functions"
    /// event must already exist.
    /// </summary>
    public float WorkerPrice
    {
        get {
            return GameEventController.Instance.GetEvent("functions").
                SafeCallWithFloat("WorkerPrice", 0);
        }
    }

    //===================================================================================================

    #region Piece by piece building
    private BuildingTaskContext _currentBuilding;
    #endregion

    /// <summary>
    /// Creates every context collection, so it has to run before the other members are used. The
    /// dictionaries are keyed by model ID, so a duplicate ID in the model makes Dictionary.Add
    /// throw.
    /// </summary>
    public void Init()
    {
        ResourcesContext = new ResourcesContext();
        foreach (var res in gameModel.Resources)
        {
            ResourcesContext.AddResourceContext(new ResourceContext(res));
        }

        TribeCults = new Dictionary<string, TribeCultContext>();
        foreach (var tc in gameModel.TribeCults)
        {
            TribeCults.Add(tc.ID, new TribeCultContext(tc));
        }

        Directions = new Dictionary<string, DirectionContext>();
        foreach (var direction in gameModel.Directions)
        {
            Directions.Add(direction.ID, new DirectionContext(direction));
        }

        CellTypes = new Dictionary<string, CellType>();
        foreach (var cell in gameModel.CellTypes)
        {
            CellTypes.Add(cell.ID, cell);
        }

        City = new MapContext(gameModel.City);
        Egypt = new MapContext(gameModel.Egypt);
        World = new MapContext(gameModel.World);

        MapContext = City;

        ActiveEvents = new List<GameEventContext>();
        foreach (var eID in gameModel.ActiveEvents)
        {
            ActiveEvents.Add(new GameEventContext(gameModel.AllEvents[eID]));  //!< Tries to load event
        }

        Buildings = new Dictionary<string, BuildingContext>();
        foreach (var build in gameModel.Buildings)
        {
            Buildings.Add(build.ID, new BuildingContext(build));
        }


        Techs = new Dictionary<string, TechContext>();
        foreach (var t in gameModel.Techs)
        {
            Techs.Add(t.ID, new TechContext(t));
        }

        Cults = new Dictionary<string, CultContext>();
        foreach (var c in gameModel.Cults)
        {
            Cults.Add(c.ID, new CultContext(c));
        }

        CultResources = new Dictionary<string, CultResourceContext>();
        foreach (var r in gameModel.CultResources)
        {
            CultResources.Add(r.ID, new CultResourceContext(r));
        }

        // A building saved mid-construction is wrapped again here and its source reattached to
        // "production", the same as StartBuilding does for a new building.
        if (gameModel.CurrentBuilding != null)
        {
            _currentBuilding = new BuildingTaskContext(gameModel.CurrentBuilding);
            ResourcesContext["production"].AddSource(CurrentBuilding.Source);
        }

        Bonuses = new Dictionary<string, StartBonusContext>();
        foreach (var bonus in gameModel.Bonuses)
        {
            Bonuses.Add(bonus.ID, new StartBonusContext(bonus));
        }

        EventIcons = new IconsContext(gameModel.EventIcons);
        NotificationIcons = new IconsContext(gameModel.NotificationIcons);
        UIState = new UIContext(gameModel.UIState);
        NotifySubscribers();
    }

    internal void AddWarrior()
    {
        GameEventController.Instance.GetEvent("functions").SafeCall("AddWarrior");
    }

    internal void KillWarrior()
    {
        GameEventController.Instance.GetEvent("functions").SafeCall("KillWarrior");
    }

    public void AddEventIcon(EventIcon ei)
    {
        EventIcons.Add(ei);
        NotifySubscribers();
    }

    public void DeleteEventIcon(EventIconContext ei)
    {
        EventIcons.Delete(ei);
        NotifySubscribers();
    }

    public void AddNotificationIcon(EventIcon ei)
    {
        NotificationIcons.Add(ei);
        NotifySubscribers();
    }

    public void DeleteNotificationIcon(EventIconContext ei)
    {
        NotificationIcons.Delete(ei);
        NotifySubscribers();
    }

    //======================================

    /// <summary>
    /// Переходит к следующему ходу.
    /// </summary>
    public void NextTurn()     //!< Происходит при нажатии "Конец хода".
    {

        // Resources are collected before any map or building advances. ResetResources runs only
        // after all of them have taken their turn.
        ResourcesContext.PreCollect();
        ResourcesContext.CollectResources();

        City.Turn();
        Egypt.Turn();
        World.Turn();
        TurnCurrentBuilding();

        ResourcesContext.ResetResources();
        // Completion is checked only after the building has taken its turn, so progress made this
        // turn can finish it straight away.
        CheckCurrentBuilding();
        EventIcons.Turn();
        NotificationIcons.Turn();

        // Dead events are unloaded before the turn counter moves and before OnTurn subscribers
        // run.
        gameModel.AllEvents.CollectDeadEvents();

        gameModel.Turn++;

        // Takes the year from the calendar when it has an entry for the new turn; otherwise the
        // year counts down by one, so 3 becomes 2. A year of 0 is skipped: year 1 goes to 0 and
        // then straight to -1.
        if (Calendar.Current.ContainsKey(gameModel.Turn))
        {
            gameModel.Year = Calendar.Current[gameModel.Turn];
        }
        else
        {
            gameModel.Year -= 1;
        }
        if(gameModel.Year == 0)
        {
            gameModel.Year -= 1;
        }

       
        if (OnTurn != null)
        {
            OnTurn();       //!<Уведомляет подписанных на событие EventController'ов
        }
        NotifySubscribers();
    }

    public void CreateWorker()    //!< Создаёт одного работника.
    {
        GameEventController.Instance.GetEvent("functions").SafeCall("AddWorker");
        // Population is read after the "functions" call, so the check sees any change that call
        // made.
        if (Population > PopulationLimit)
        {
            GameEventController.Instance.AddEventToQueue("general_overpopulation");
        }
        NotifySubscribers();
    }

    public bool WasEventRun(string iD)
    {
        return gameModel.WasRun.Contains(iD);
    }

    public bool WasEventEnded(string iD)
    {
        return gameModel.WasEnded.Contains(iD);
    }

    public void KillWorker()
    {
        GameEventController.Instance.GetEvent("functions").SafeCall("KillWorker");

        NotifySubscribers();
    }



    /// <summary>
    /// Takes one worker from the first City cell that has any, otherwise from the first Egypt cell,
    /// and stops. The building and World cells are not touched. The early returns skip the final
    /// NotifySubscribers, so it runs only when no worker was found.
    /// </summary>
    private void ReleaseOneWorker()
    {
        foreach (CellContext cell in City.Cells.Values)
        {
            if (cell.WorkersCount > 0)
            {
                cell.RemoveWorker();
                cell.InvokeKilled();
                return;
            }
        }
        foreach (CellContext cell in Egypt.Cells.Values)
        {
            if (cell.WorkersCount > 0)
            {
                cell.RemoveWorker();
                cell.InvokeKilled();
                return;
            }
        }
        NotifySubscribers();
    }

    //Работа с mapContext

    public MapContext GetCurrentMapContext()
    {
        return MapContext;
    }
    /// <summary>
    /// Each SwitchTo method only changes which map GetCurrentMapContext returns, then notifies
    /// subscribers.
    /// </summary>
    public void SwitchToEgypt()
    {
        MapContext = Egypt;
        NotifySubscribers();
    }

    public void SwitchToCity()
    {
        MapContext = City;
        NotifySubscribers();

    }

    public void SwitchToWorld()
    {
        MapContext = World;
        NotifySubscribers();
    }

    /// <summary>
    /// With a cell given, the event is queued with that cell's model ID attached.
    /// </summary>
    public void RunEvent(string eId, CellContext cell=null)
    {
        if (cell == null)
        {
            GameEventController.Instance.AddEventToQueue(eId);
        }
        else
        {
            GameEventController.Instance.AddEventToQueue(eId, cell.ModelId);
        }
    }

    public bool CanRunEvent(string eId)  //! returns false if the event has unfulfilled requirements
    {
        var checkedEvent = Events[eId];
        var canBeRun = checkedEvent.CanWeStart(); //< may load event
        // collect dead events after all requirements are checked to prevent event deletion by .Finished event property;
        // an event that is queued or running is left as it is
        if (checkedEvent.State != EventState.Waiting && checkedEvent.State != EventState.Run)
        {
            checkedEvent.State = EventState.Finished;
            // Marking the event Finished lets CollectDeadEvents unload it if no context references
            // it, so checking requirements alone does not leave an idle event loaded.
            Events.CollectDeadEvents();
        }
        return canBeRun;
    }

    public CellContext FindCell(string cellId)
    {
        CellContext result = null;
        // Maps are searched in the order City, Egypt, World, so an ID found in several maps
        // resolves to the first one. Unknown IDs give null. The lookup goes through
        // GameContext.Current rather than this instance.
        if (GameContext.Current.City.Cells.ContainsKey(cellId))
        {
            result = GameContext.Current.City.Cells[cellId];
        }
        else if (GameContext.Current.Egypt.Cells.ContainsKey(cellId))
        {
            result = GameContext.Current.Egypt.Cells[cellId];
        }
        else if (GameContext.Current.World.Cells.ContainsKey(cellId))
        {
            result = GameContext.Current.World.Cells[cellId];
        }
        return result;
    }

    /// <summary>
    /// Binds the new context to the event controller and records the event in both ActiveEvents and
    /// the model's ID list, so Init restores it on load.
    /// </summary>
    public GameEventContext AddActiveEvent(GameEvent e)
    {
        GameEventContext ctx = new GameEventContext(e);
        GameEventController.Instance.BindWith(ctx);
        ActiveEvents.Add(ctx);
        gameModel.ActiveEvents.Add(e.ID);
        NotifySubscribers();
        return ctx;
    }

    public void DeleteActiveEvent(GameEvent e)
    {
        gameModel.ActiveEvents.Remove(e.ID);
        // Removes every context that wraps this exact event object, compared by reference.
        ActiveEvents.RemoveAll((GameEventContext ec) => {
            return ec.Event == e;
        });
        NotifySubscribers();
    }

    public void DeleteActiveEvent(GameEventContext ec)
    {
        DeleteActiveEvent(ec.Event);
        NotifySubscribers();
    }

    /// <summary>
    /// Returns the first matching context, or null when the event has no active context. The string
    /// overload matches by event ID instead.
    /// </summary>
    public GameEventContext GetContextFor(GameEvent e) {
        return ActiveEvents.Find(ec => ec.Event == e);
    }

    public GameEventContext GetContextFor(string e)
    {
        return ActiveEvents.Find(ec => ec.Event.ID.Equals(e));
    }

    //============================

    public void AddToWasRun(string eID)
    {
        // Duplicates are ignored, so each ID appears at most once in WasRun; AddToWasEnded does
        // the same for WasEnded.
        if (gameModel.WasRun.Contains(eID))
        {
            return;
        }
        gameModel.WasRun.Add(eID);
    }

    public void AddToWasEnded(string eID)
    {
        if (gameModel.WasEnded.Contains(eID))
        {
            return;
        }
        gameModel.WasEnded.Add(eID);
    }
}
