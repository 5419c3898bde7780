/// <summary>
/// A view bound to one context of type T; binding keeps the context for GetContext and runs
/// InitState once before the first redraw.
/// </summary>
public abstract class ContextView<T> : ContextView where T : Context
{
    private T context;

    public T GetContext()
    {
        return context;
    }

    public void BindWith(T _context)
    {
        context = _context;
        InitState();
        base.BindWith(_context);
    }

    protected virtual void InitState()
    {
    }

    public void Unsubscribe()
    {
        if (context != null)
        {
            context.UnsubscribeView(this);
        }
        context = null;
    }
}
