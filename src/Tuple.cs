/// <summary>
/// A pair that Newtonsoft can rebuild through the constructor, so saved script tables survive a
/// load.
/// </summary>
public class Tuple<T1, T2>
{
    public Tuple(T1 first, T2 second)
    {
        First = first;
        Second = second;
    }

    public T1 First { get; private set; }
    public T2 Second { get; private set; }
}
