/// <summary>
/// A dialog controller that scripts open and close through UIProxy.
/// </summary>
public abstract class UIController : ContextView
{
    public abstract void ShowInQueue();
    public abstract void Hide();
}
