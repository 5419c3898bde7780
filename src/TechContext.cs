/*
 * Wraps one tech and registers it in a static map by ID so that requirement IDs can be resolved to
 * other contexts. A tech can be explored when all its prerequisites are explored, the stock of
 * each priced resource covers its price, and it is not yet explored. Exploring it first loads its
 * initialization map into its event and runs that event. Index orders techs by grid position for
 * sorting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TechContext : Context, IComparable<TechContext>
{
	private Tech _tech;
    /// <summary>
    /// Filled by the constructor and emptied by Flush; Requirements resolves IDs through it.
    /// </summary>
    private static Dictionary<string, TechContext> allTechs = new Dictionary<string, TechContext>();

	public TechContext (Tech t)
	{
		_tech = t;
        // Dictionary.Add throws if a tech with this ID is already registered and not flushed.
        allTechs.Add(t.ID, this);
	}

    public static void Flush(){
        allTechs.Clear();
    }

	public override System.Guid ModelID ()
	{
		return _tech.ModelID;
	}

	public string ID
	{
		get
		{
			return _tech.ID;
		}
	}

	public int X
	{
		get
		{
			return _tech.X;
		}
	}

	public int Y
	{
		get
		{
			return _tech.Y;
		}
	}

	public string ImageId
	{
		get
		{
			return _tech.ImageId;
		}
	}
    
    private List<TechContext> _requirements;
    public List<TechContext> Requirements
    {
        get
        {
            // Resolved lazily on first access, so every prerequisite must be constructed first or
            // the lookup throws KeyNotFoundException; only a complete list is kept.
            if (_requirements == null)
            {
                var requirements = new List<TechContext>();
                foreach (string techId in _tech.Requirements)
                {
                    requirements.Add(allTechs[techId]);
                }
                _requirements = requirements;
            }
            return _requirements;
        }
    }

	public bool AllRequirementsDone
	{
		get
		{
			// If a prerequisite cannot be resolved, the error is logged and the tech is reported
			// as not having all requirements done.
			try
			{
				foreach (TechContext tc in
					Requirements)
				{
					if (!tc.Explored)
					{
						return false;
					}
				}
			}
			catch
			{
				Debug.LogErrorFormat("Error reading requirements for {0} technology!", ID);
				return false;
			}
            return true;
		}
	}

	public Dictionary<string, float> Prices
	{
		get
		{
			return _tech.Prices;
		}
	}

	public bool Explored
	{
		get
		{
			return _tech.Explored;
		}
		set
		{
            if (value && !_tech.Explored)
            {
                // Only a false-to-true change runs the event. Each key and value is pushed into
                // the event before it runs, and the model flag is set afterwards.
                foreach (KeyValuePair<string, object> pair in InitializationMap)
                {
                    GameContext.Current.Events[EventId].Set(pair.Key, pair.Value);
                }
                GameContext.Current.RunEvent(EventId, null);
            }
            _tech.Explored = value;
			NotifySubscribers();
		}
	}

	public bool CanBeExplored
	{
		get
		{
			return AllRequirementsDone && IsEnoughResources && !Explored;
		}
	}

	public string EventId
	{
		get
		{
			return _tech.EventId;
		}
	}

	public string Name
	{
		get
		{
			return _tech.Name;
		}
		set
		{
			_tech.Name = value;
			NotifySubscribers ();
		}
	}

	public string ShortDescription
	{
		get
		{
			return _tech.ShortDesciption;
		}
		set
		{
			_tech.ShortDesciption = value;
			NotifySubscribers ();
		}
	}

	public string LongDescription
	{
		get
		{
			return _tech.LongDescription;
		}
		set
		{
			_tech.LongDescription = value;
			NotifySubscribers ();
		}
	}

	public bool IsEnoughResources
	{
		get
		{
			foreach (KeyValuePair<string, float> kvp in
				Prices)
			{
				// A resource is enough when its Count is at least the price, so equal values pass.
				if (GameController.CurrentGameContext ().ResourcesContext [kvp.Key].Count < kvp.Value)
					return false;
			}

			return true;
		}
	}

	public int Index
	{
		get
		{
			// With X and Y starting at 1, X 2 and Y 3 give 3 - 1 + (2 - 1) × 3 = 5; each step in X
			// adds 3.
			return Y - 1 + (X - 1) * 3;
		}
	}

	public Dictionary<string, object> InitializationMap
    {
        get
        {
            return _tech.InitializationMap;
        }
    }

	public void Set(string key, object value)
    {
        // Adds the key or overwrites its value in the tech's own initialization map, which
        // Explored later copies into the event.
        if (InitializationMap.ContainsKey(key))
        {
			InitializationMap[key] = value;
        }
        else
			InitializationMap.Add(key, value);
    }

	public int CompareTo(TechContext other)
	{
		// Sorting a list of techs orders them by Index ascending.
		return Index.CompareTo(other.Index);
	}
}
