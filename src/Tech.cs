/*
 * A tech-tree entry: grid position, requirements, prices and an event, with empty collections at
 * start.
 */
using System.Collections.Generic;

public class Tech : Model
{

    public string ID;
    public int	X;
    public int	Y;
    public string ImageId;
    public List<string> Requirements;
    public Dictionary<string, float> Prices;
    public bool Explored;
    public string EventId;				//выполнять после "Изучения" техники
    public string Name;
    public string ShortDesciption;
    public string LongDescription;    
    public Dictionary<string, object> InitializationMap;

    public Tech() : base()
    {
        Requirements = new List<string>();
        Prices = new Dictionary<string, float>();
        InitializationMap = new Dictionary<string, object>();
    }
}
