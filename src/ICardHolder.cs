/// <summary>
/// Something a worker card can be dropped on or taken from; both return false when refused.
/// </summary>
public interface ICardHolder
{
    bool AddWorker();
    bool RemoveWorker();
}
