/// <summary>
/// A plain record of a tribe's ID, fresco and name.
/// </summary>
public class Tribe
{
    public string ID;
    public string Fresc;
    public string Name;
}
