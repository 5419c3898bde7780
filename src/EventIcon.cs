/// <summary>
/// Icon for a game event, with icon and background ids, a callback name, a tooltip and a
/// notification flag. The constructor takes the icon id before the background id, and the tooltip
/// defaults to empty with notification off.
/// </summary>
public class EventIcon : Model
{
    public string EventId;
    public string BackgroundId;
    public string IconId;
    public string Tooltip;
    public string Callback;
    public bool IsNotification;

    public EventIcon(string eventId, string iconId, string backgroundId, string callback, string tooltip = "", bool isNotification = false)
    {
        EventId = eventId;
        BackgroundId = backgroundId;
        IconId = iconId;
        Tooltip = tooltip;
        Callback = callback;
        IsNotification = isNotification;
    }
}
