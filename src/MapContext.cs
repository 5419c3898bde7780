/*
 * Wraps a map model, building a CellContext per cell plus lookups by ID for map objects and
 * effects, and answers filtered cell queries. Each filter method rebuilds and returns one reused
 * list, so a list returned by an earlier call changes on the next call of the same method. Turn
 * advances only the cells that have workers.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapContext : Context
{
	public Dictionary<string, CellContext> Cells;
    public Dictionary<string, MapObjectContext> MapObjects;
    public Dictionary<string, MapEffect> MapEffects;
    private Map map;

	public MapContext (Map _map)
	{
		this.map = _map;

		Cells = new Dictionary<string, CellContext> ();
        foreach (Cell c in map.Cells)
        {
			// Duplicate cell IDs are not caught here; Dictionary.Add throws.
			Cells.Add (c.ID, new CellContext (c));
		}
		// A snapshot taken once here; GetAllCells returns this same list even if Cells is modified
		// later.
		allCells = new List<CellContext> (Cells.Values);

		MapObjects = new Dictionary<string, MapObjectContext> ();
        foreach (MapObject mo in map.MapObjects)
        {
            // Any exception while adding, including a duplicate ID, is logged with the "already
            // exists" message and that object is skipped, so the first object with an ID is kept.
            try
            {
				MapObjects.Add (mo.ID, new MapObjectContext (mo, this.map.Name));
			}
            catch
            {
                Debug.LogError("Item alredy exists: " + mo.ID);
            }
        }

        MapEffects = new Dictionary<string, MapEffect>();
        foreach (MapEffect me in map.MapEffects)
        {
            try
            {
                MapEffects.Add(me.ID, me);
            }
            catch
            {
                Debug.LogError("Effect alredy exists: " + me.ID);
            }
        }
    }

	public float BoundsX
	{
		get
		{
			return this.map.BoundsX;
		}
	}

	public float BoundsY
	{
		get
		{
			return this.map.BoundsY;
		}
	}

    public override System.Guid ModelID()
    {
        return map.ModelID;
    }

    private List<CellContext> activeCells = new List<CellContext>();

	public List<CellContext>
		GetActiveCells ()
	{
		activeCells.Clear();
		foreach (CellContext c in
			Cells.Values)
		{
			// Active means at least one worker; tasks are not considered.
			if (c.WorkersCount > 0)
			{
				activeCells.Add (c);
			}
		}
		return activeCells;
	}

	private List<CellContext> cellWithActiveTasks = new List<CellContext>();

	public List<CellContext>
		GetCellsWithActiveTasks ()
	{
		cellWithActiveTasks.Clear();
		foreach (CellContext c in
			Cells.Values)
		{
			// Needs both at least one worker and at least one task.
			if (c.WorkersCount > 0 && c.TasksCount > 0)
			{
				cellWithActiveTasks.Add (c);
			}
		}

		return cellWithActiveTasks;
	}

	private List<CellContext> visibleCells = new List<CellContext>();

	public List<CellContext>
		GetVisibleCells ()
	{
		visibleCells.Clear ();
		foreach (CellContext c in
			Cells.Values)
		{
			if (c.IsVisible)
			{
				visibleCells.Add (c);
			}
		}

		return visibleCells;
	}

	private List<CellContext> allCells;

	public List<CellContext>
		GetAllCells ()
	{
		return allCells;
	}

	public void Turn ()
	{
		foreach (CellContext c in
			GetActiveCells())
		{
			c.Turn();
		}
	}
}
