/*
 * Map cell state: position, exploration and visibility flags, worker capacity, an optional cult
 * with its tribe, relationship, army and level, plus resources, tasks, border points and tooltip
 * text with a lock flag. The constructor starts all three lists empty.
 */
using System.Collections.Generic;

public class Cell : Model
{
	public string ID;
	public string CellTypeId;
	public float X;
	public float Y;
	public bool IsExplored;
	public bool IsVisible;
	public string Direction;
	public int BaseCapacity;
	public int WorkersCount;
	public bool HasCult;
	public string CultId;
	public string TribeId;
	public int TribeNumber;
	public RelationshipType CultRelationship;
	public int Army;
	public int CultLevel;
	public string CultResourceId;
    public List<CellResource> CellResources;
	public List<CellTask> Tasks;
	public List<Point> Borders;
    public string TooltipText;
    public bool IsTooltipLocked;

    public Cell()
	{
		CellResources = new List<CellResource>();
        Tasks = new List<CellTask>();
        Borders = new List<Point>();
    }
}
