/*
 * One level of a building: its cells, required buildings and techs, an optional required event,
 * capacity, price, complexity and a built flag. The constructor starts all four string lists
 * empty, so callers can add to them at once.
 */
using System;
using System.Collections.Generic;

public class BuildingLevel
{
	public string ID;
    public List<string> BuildedCells;
	public List<string> Cells;
    public List<string> RequiredBuildings;
    public List<string> RequiredTechs;
    public bool IsRequiredEvent;
    public String RequiredText;
    public string Animation;
    public int Capacity;
    public float Price;
	public int Complexity;
    public string BonusDescription;
    public bool Builded;
	public string EventId;

    public BuildingLevel()
	{
        Cells = new List<string>();
        BuildedCells = new List<string>();
        RequiredBuildings = new List<string>();
        RequiredTechs = new List<string>();
    }
}
