/// <summary>
/// Called by Context.NotifySubscribers to tell a subscribed view its context changed.
/// </summary>
public interface IContextView
{
    void MarkDirty();
}
