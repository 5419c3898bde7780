/// <summary>
/// Something views subscribe to for change notices; Context implements it.
/// </summary>
public interface IContext
{
    void SubscribeView(IContextView view);
}
