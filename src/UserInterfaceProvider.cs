/*
 * Static entry points that queue changes to the game context's effect and notification icon lists
 * on EffectQueue, so they take effect in queue order, not at once. Every queued lambda returns
 * null. Deletes and tooltip hiding find the icon whose event is the given GameEvent and do nothing
 * when none matches. On Start the two scroll views are bound to those lists.
 */
using UnityEngine;

public class UserInterfaceProvider : MonoBehaviour
{
    #region Singleton implementation

    /// <summary>
    /// Set by the first Awake; later instances don't replace it, and it is null before any Awake.
    /// </summary>
    private static UserInterfaceProvider _instance = null;

    public static UserInterfaceProvider Instance
    {
        get
        {
            return _instance;
        }
    }

    #endregion

    /// <summary>
    /// Read each time a queued lambda runs, so the context current at that moment is used.
    /// </summary>
    private static GameContext gc
    {
        get
        {
            return GameContext.Current;
        }
    }

    #region Вывод иконок эффектов на экран

    public EventsScrollView EffectsView;

    public EventsScrollView NotificationsView;

    public static void AddEffect(GameEvent e, string icon, string background, string callback, string tooltip = "")
    {
        EffectQueue.Add(() =>
        {
            // Differs from AddNotification only in the last constructor argument and the list it
            // goes to.
            EventIcon ei = new EventIcon(e.ID, icon, background, callback, tooltip, false);
            gc.AddEventIcon(ei);
            return null;
        });
    }

    public static void HideTooltipForEffect(GameEvent e)
    {
        EffectQueue.Add(() =>
        {
            // The effect is looked up in EventIcons, matched by event; with no match nothing
            // happens.
            EventIconContext ec = gc.EventIcons.Icons.Find(i => i.Event.Event == e);
            if (ec != null)
            {
                ec.HideTooltip();
            }
            return null;
        });
    }

    public static void DeleteEffect(GameEvent e)
    {
        EffectQueue.Add(() =>
        {
            // Find gives a single match, so at most one icon is removed per call.
            EventIconContext ec = gc.EventIcons.Icons.Find(i => i.Event.Event == e);
            if (ec != null)
            {
                gc.DeleteEventIcon(ec);
            }
            return null;
        });
    }

    public static void AddNotification(GameEvent e, string icon, string background, string callback, string tooltip = "")
    {
        EffectQueue.Add(() =>
        {
            EventIcon ei = new EventIcon(e.ID, icon, background, callback, tooltip, true);
            gc.AddNotificationIcon(ei);
            return null;
        });
    }

    public static void DeleteNotification(GameEvent e)
    {
        EffectQueue.Add(() =>
        {
            // Searches notification icons only; effect icons are untouched.
            EventIconContext ec = gc.NotificationIcons.Icons.Find(i => i.Event.Event == e);
            if (ec != null)
            {
                gc.DeleteNotificationIcon(ec);
            }
            return null;
        });
    }

    #endregion

    void Awake ()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Needs GameContext.Current to exist by Start.
        EffectsView.BindWith(GameContext.Current.EventIcons);
        NotificationsView.BindWith(GameContext.Current.NotificationIcons);
	}
}
