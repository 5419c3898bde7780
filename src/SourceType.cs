/*
 * A lazy registry of source types keyed by ID. The first read creates the map and runs
 * Config.LoadSourceTypes. Add writes into the map.
 */
using System;
using System.Collections.Generic;

public class SourceType : IComparable<SourceType>
{
	private static Dictionary<string, SourceType> _map = null;

    private SourceType() { }

    private static Dictionary<string, SourceType> map {
        get {
            if (_map == null) {
                Init();
            }
            return _map;
        }
    }

    private static void Init() {
        _map = new Dictionary<String, SourceType>();
        Config.LoadSourceTypes();
    }

	public static SourceType GetByID(string id){
        if (!map.ContainsKey (id)) {
			// An unknown ID raises an exception that names it.
			throw new Exception ("Wrong SourceType ID - " + id);
		}
        return map[id];
	}

	public static List<SourceType> GetAll(){
		List<SourceType> res = new List<SourceType> (map.Values);
        // Sorted by OrderId. A null entry compares below any type.
        res.Sort();
        return res;
	}

	
	public string ID { get; private set; }
	public int OrderId { get; private set; }
	public string Description { get; private set; }

	public static void Add(string id, string description, int orderId)
	{
        // Writes to _map directly, so Init must have run first. Dictionary.Add throws on a
        // duplicate ID.
        _map.Add(id, new SourceType() { ID = id, Description = description, OrderId = orderId });
	}

    public int CompareTo(SourceType other)
    {
        if (other == null)
        {
            return 1;
        }
        return this.OrderId.CompareTo(other.OrderId);
    }
}
