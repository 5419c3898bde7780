/*
 * Wraps an EventIcon model for the view and decides when the icon may be removed. A notification
 * icon becomes removable on its next Step or once its Callback has run. Any other icon becomes
 * removable once its linked event reports Finished. The linked event context is looked up on first
 * access and cached.
 */
using System;


public class EventIconContext : Context
{
    private EventIcon eventIcon;
    private GameEventContext _event;
    /// <summary>
    /// Starts false and is set to true by Step, Callback and Update. IconsContext.Actualize deletes
    /// every icon whose flag is true.
    /// </summary>
    private bool canBeRemoved = false;


    public EventIconContext(EventIcon icon)
    {
        eventIcon = icon;
    }

    #region View Events
    public event Action OnHideTooltip;
    #endregion

    public EventIcon EventIcon
    {
        get
        {
            return eventIcon;
        }
    }

    public override Guid ModelID()
    {
        return eventIcon.ModelID;
    }

    #region Методы для работы внешних методов
    
    public void HideTooltip()
    {
        if (OnHideTooltip != null)
        {
            OnHideTooltip();
        }
    }
    #endregion

    #region Forced to use by the view  Методы для работы интерфейса вида

    public GameEventContext Event
    {
        get
        {
            if (_event == null) {
                // Reuses the context of an active event with this ID when one exists, so the icon
                // shares it. Otherwise it wraps the event taken from the game's event dictionary,
                // whose indexer loads the event if it is unloaded.
                _event = GameContext.Current.GetContextFor(eventIcon.EventId);
                if (_event == null) {
                    _event = new GameEventContext(GameContext.Current.Events[eventIcon.EventId]);
                }
                
                AddDependecy(_event);
            }
            return _event;
        }
    }

    public string BackgroundId
    {
        get
        {
            return eventIcon.BackgroundId;
        }
    }

    public string IconId
    {
        get
        {
            return eventIcon.IconId;
        }
    }

    internal void Step()
    {
        if (IsNotification)
        {
            // notification icon is removed on the next turn, even if the event is ongoing
            CanBeRemoved = true;
        }
        Update();
        NotifySubscribers();
    }

    public string Tooltip
    {
        get
        {
            return eventIcon.Tooltip;
        }
    }

    /// <summary>
    /// The callback runs before the flag is set, so a notification icon is marked removable only
    /// after its handler has run.
    /// </summary>
    public void Callback()
    {
        Event.SafeCall(eventIcon.Callback);
        if (IsNotification)
        {
            CanBeRemoved = true;
        }
    }

    public bool IsNotification
    {
        get
        {
            return eventIcon.IsNotification;
        }
    }

    public bool CanBeRemoved
    {
        get
        {
            return canBeRemoved;
        }
        set
        {
            canBeRemoved = value;
            NotifySubscribers();
        }
    }
    #endregion 

    internal void Update()
    {
        // Notification icons are skipped here because Step and Callback decide their removal, not
        // the state of the event.
        if (!IsNotification && Event.Finished)
        {
            CanBeRemoved = true;
        }
    }
}
