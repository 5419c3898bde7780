/// <summary>
/// Off is what a new event starts in and means the same as NotRunned: the event has never run, so
/// AddEventToQueueSingle still queues it.
/// </summary>
public enum EventState
{
    NotRunned,
    Off = NotRunned,
    Waiting,
    Run,
    Finished,
    Cleared
}
