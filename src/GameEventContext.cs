using System;
using System.Collections.Generic;
using MoonSharp.Interpreter;

/// <summary>
/// Each context adds one to its event's RefsCount. LazyEventDictionary unloads only events whose
/// RefsCount is 0.
/// </summary>
public class GameEventContext : Context
{
    private GameEvent _event;

    public GameEventContext(GameEvent e)
    {
        _event = e;
        System.Threading.Interlocked.Increment(ref _event.RefsCount);
    }

    public GameEvent Event
    {
        get
        {
            return _event;
        }
    }

    #region Context Properties

    public bool Finished { //!< Если состояние - закончен return true else false
        get
        {
            return Event.Finished;
        }
    }

    public EventState State //!<Состояние события
    {
        get
        {
            return Event.State;
        }
        set
        {
            Event.State = value;
            NotifySubscribers();
        }
    }

    public int Duration //!< Установленна ли длительность которая обозначает период обновлений в течение события.
        // По умолчанию = 1
    {
        get
        {
            return Event.Duration;
        }
    }
    #endregion

    #region Green (ghost) events family's functions

    public void Begin()   //!< запускает событие.
    {
        Event.Begin();
        NotifySubscribers();
    }

    public void Update()    //!< Обновление задачи. Вызывается каждый ход, если задача выполняется.
    {
        if (State == EventState.Run)
        {
            Event.Update();
            NotifySubscribers();
        }
    }

    public void Step()      //!< Делает ход.
    {
        Event.Step();
        NotifySubscribers();
    }

    public void LaterStep() //!< Большинство событий уведомляет при наступлении определённого хода
    // , этот метод следует вызвать при оконцании события.
    {
        Event.LaterStep();
        NotifySubscribers();
    }

    public bool IsEnded()   //!< Запускает функцию IsEnded. Если таковой нет, вернёт false.
    {
        // An event that is not running reports false without calling its script.
        if (State != EventState.Run)
        {
            return false;
        }
        NotifySubscribers();
        return Event.IsEnded();
    }

    public void End()       //!< Запускает окончание события.
    {
        Event.End();
        // Duration -1 marks the event as no longer active for checks such as
        // CultContext.IsBlessingActive. The id is recorded in WasEnded.
        Set("Duration", -1);
        NotifySubscribers();
        GameContext.Current.AddToWasEnded(Event.ID);
    }

    public void Set(string name, Object val)    //!< Устанавливает значения внутри скрытого атрибута.
    {
        Event.Set(name, val);
        NotifySubscribers();
    }

    public DynValue Get(string name)            //!< Возвращает значение внутреннего атрибута.
    {
        return Event.Get(name);
    }

    public void SafeCall(string methodName)     //!< Вызывает указанный метод, если он существует.
    {
        Event.SafeCall(methodName);
        NotifySubscribers();
    }

    public IEnumerable<string> Next()
    {
        return Event.Next();
    }
    #endregion

    public override Guid ModelID()
    {
        return Event.ModelID;
    }

    /// <summary>
    /// The finalizer runs only when the garbage collector collects this context. RefsCount
    /// therefore drops at some later collection, not when the context leaves a list.
    /// </summary>
    ~GameEventContext()
    {
        System.Threading.Interlocked.Decrement(ref _event.RefsCount);
        _event = null;
    }
}
