using System.Collections.Generic;

public class Resource : Model
{
    public string ID;
    public string Name;
    public string Description;
    public string ZeroLevelEventId;
    public string ExtraTip;
    public bool IsUnlocked;
    public float Count;
    public string IconId;
    public string IconBackgroundId;

    public List<Source> Sources;

    /// <summary>
    /// Sources starts as an empty list.
    /// </summary>
    public Resource() : base()
    {
        Sources = new List<Source>();
    }
}
