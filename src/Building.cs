/*
 * Building data: map position, arrows, name, current level and its list of levels, plus an
 * initialization map. The constructor makes Levels and InitializationMap empty, while Arrows is
 * left unset.
 */
using System.Collections.Generic;
using UnityEngine;

public class Building : Model
{
    public string ID;
    public string ImageId;
    public int X;
    public int Y;
    public List<string> Arrows;
    public string Name;
    public string Description;
    public int CurrentLevel;
    public List<BuildingLevel> Levels;
    public Dictionary<string, object> InitializationMap;

    public Building()
    {
        Levels = new List<BuildingLevel>();
        InitializationMap = new Dictionary<string, object>();
    }
}
