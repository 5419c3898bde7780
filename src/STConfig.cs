/// <summary>
/// Data record with an ID, an order number and a description. Its strings start empty, not null.
/// </summary>
internal class STConfig
{
    public string ID = string.Empty;
    public int OrderId;
    public string Description = string.Empty;
}
