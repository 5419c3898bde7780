/*
 * Manages the life cycle of game events. It uses three collections: the event map stored in the
 * game model, a local list of waiting events, and the active event contexts held by GameContext.
 * Queued events wait until CheckEvents finds that their start condition holds; then they become
 * active contexts and begin. CheckFinished ends contexts that report they are done and queues the
 * IDs their Next returns. Step and LaterStep are passed on to every active context around a turn.
 * The controller subscribes to contexts as a view, and MarkDirty makes the next Update run a full
 * check pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameEventController : IContextView
{
    bool isDirty;
    GameContext gc;
    List<GameEvent> waitingEvents;
    static GameEventController _instance = null;
    public static GameEventController Instance
    {
        get { return _instance; }
    }

    public LazyEventDictionary Map
    {
        get { return GameModelProvider.GetGameModel().AllEvents; }
        set {
            GameModelProvider.GetGameModel().AllEvents = value;
        }
    }

    public GameEventController(List<string> all_events)
    {
        _instance = this;
        // The map is built only when the model has no events, so a loaded model keeps its events
        // and their states.
        if (GameModelProvider.GetGameModel().AllEvents.map.Count == 0)
        {
            Map = new LazyEventDictionary(all_events);
        }
        isDirty = false;
        waitingEvents = new List<GameEvent>();
        gc = GameController.CurrentGameContext();
        // The controller subscribes as a view to every Context that is still alive.
        foreach (System.WeakReference c in Context.LiveContexts)
            if (c.IsAlive)
                BindWith(c.Target as Context);
    }

    public void Flush() {
        Map.Clear();
        waitingEvents.Clear();
    }

    public void InitEvents()
    {
        foreach (GameEvent e in Map.Values)
        {
            // Null entries in the map are skipped.
            if (e == null) continue;
            e.InitEvent();
            e.RestoreContexts();
            // Only events that were waiting when saved go back into waitingEvents.
            if (e.State == EventState.Waiting)
            {
                waitingEvents.Add(e);
            }
        }
    }
    
    public IEnumerator CheckEvents()
    {
        // Events to start are collected first, because removing items from waitingEvents while
        // iterating over it would throw.
        List<GameEvent> tmp = new List<GameEvent>();
        foreach (GameEvent ge in waitingEvents)
        {
            if (ge.CanWeStart())
            {
                tmp.Add(ge);
            }
        }
        foreach (GameEvent ge in tmp)
        {
            waitingEvents.Remove(ge);
            GameEventContext eventContext = gc.AddActiveEvent(ge);
            eventContext.Begin();
            // Starting the configured tutorial-done event marks the tutorial as passed in the
            // global state.
            if (GlobalConfig.Instance.TutorialDoneEvent.Equals(eventContext.Event.ID)) {
                GlobalState.Instance.TutorialPassed = true;
            }
        }
        yield return null;
    }

    public GameEvent GetEvent(string id)
    {
        GameEvent result = null;
        try
        {
            // Any exception from the indexer is logged with the ID, and null is returned.
            result = Map[id];
        }
        catch
        {
            Debug.LogError("Wrong event ID: " + id);
        }
        return result;
    }

    public void Step()
    {
        foreach (GameEventContext gec in gc.ActiveEvents)
        {
            gec.Step();
        }
    }

    public void LaterStep()
    {
        foreach (GameEventContext gec in gc.ActiveEvents)
        {
            gec.LaterStep();
        }
    }

    public void CheckFinished()
    {
        // Ended contexts are collected first and deleted in a second loop, so ActiveEvents is not
        // changed while it is being enumerated.
        List<GameEventContext> toDelete = new List<GameEventContext>();

        foreach (GameEventContext g_event in gc.ActiveEvents)
        {
            if (g_event.IsEnded())
            {
                g_event.End();
                toDelete.Add(g_event);
            }
        }

        foreach (GameEventContext g_event in toDelete)
        {
            gc.DeleteActiveEvent(g_event);
        }

        List<string> tmp = new List<string>();

        // Successors are queued after the deletions. An event whose Next names its own ID can
        // therefore be queued again, because AddEventToQueue ignores IDs that are still active.
        foreach (GameEventContext el in toDelete) {
            tmp.AddRange(el.Next());
        }

        foreach (string el in tmp) {
          AddEventToQueue(el);
        }
    }

    public void EndEvent(string eid)
    {
        // An ID that is not active is ignored.
        GameEventContext tmpEvent = gc.ActiveEvents.Find(c => c.Event.ID.Equals(eid));
        if (tmpEvent == null)
        {
            return;
        }
        tmpEvent.End();
        gc.DeleteActiveEvent(tmpEvent.Event);
    }

    public bool IsEventActive(string eId)
    {
        // A null ID or an ID that is not in the map counts as inactive.
        if (eId == null)
        {
            return false;
        }
        if (Map.ContainsKey(eId))
        {
            return gc.ActiveEvents.Find(gec => gec.Event == Map[eId]) != null;
        }
        return false;
    }

    public void AddEventToQueue(string eId)
    {
        // An ID that is already active is ignored, as is one that is already waiting. The
        // controller is marked dirty even when nothing was queued.
        if (GameContext.Current.ActiveEvents.Find((GameEventContext e) => e.Event.ID.Equals(eId)) != null) {
            return;
        }
        if (Map.ContainsKey(eId) && !waitingEvents.Contains(Map[eId]))
        {
            Map[eId].State = EventState.Waiting;
            waitingEvents.Add(Map[eId]);
            GameContext.Current.AddToWasRun(eId);
        }
        MarkDirty();
    }

    public void AddEventToQueueSingle(string eId)
    {
        // The null check runs first. An event in any state other than NotRunned is not queued
        // again.
        if (Map[eId] == null || Map[eId].State == EventState.NotRunned)
        {
            AddEventToQueue(eId);
        }
    }

    public void AddEventToQueue(string eId, System.Guid cellId)
    {
        // A null or empty ID is ignored.
        if (eId == null || eId.Equals(string.Empty)) {
            return;
        }
        if (Map.ContainsKey(eId))
        {
            // The first request queues the map's own instance and ties it to cellId.
            if (!waitingEvents.Contains(Map[eId]))
            {
                waitingEvents.Add(Map[eId]);
                Map[eId].State = EventState.Waiting;
                Map[eId].CurrentCellId = cellId;
                GameContext.Current.AddToWasRun(eId);
            }
            else
            {
                // If the event is already waiting, a clone is registered in GameContext and queued
                // with its own cellId. The same event can then wait several times, once per cell.
                GameEvent tmp = Map[eId].Clone();
                tmp.State = EventState.Waiting;
                GameContext.Current.AddEvent(tmp);
                tmp.CurrentCellId = cellId;
                waitingEvents.Add(tmp);
            }
        }
        MarkDirty();
    }

    public void BindWith(IContext context)
    {
        context.SubscribeView(this);
    }

    public void MarkDirty()
    {
        isDirty = true;
    }

    public IEnumerator Update()
    {
        // A full pass runs only when the controller has been marked dirty. The flag is cleared
        // once the pass finishes.
        if (isDirty)
        {

            yield return UpdateEvents();

            isDirty = false;
        }
        yield return null;

    }

    IEnumerator UpdateEvents()
    {

        // The pass starts waiting events, updates the active ones, ends finished ones and queues
        // their successors. It then checks again, so those successors can start in the same pass.
        yield return CheckEvents();
        foreach (GameEventContext eventContext in gc.ActiveEvents)
        {
            eventContext.Update();
        }
        CheckFinished();
        yield return CheckEvents();
        yield return null;
    }

}
