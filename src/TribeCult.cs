/// <summary>
/// A model entry with an ID, an icon ID and a name.
/// </summary>
public class TribeCult : Model
{
    public string ID;
    public string IconId;
    public string Name;
}
