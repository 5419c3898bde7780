/*
 * Maps event IDs to GameEvent objects that are loaded on first read and can be unloaded again. A
 * key with a null value means a known event that is not loaded.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

public class LazyEventDictionary
{
    public Dictionary<string, GameEvent> map;

    [JsonConstructor]
    public LazyEventDictionary()
    {
        map = new Dictionary<string, GameEvent>();
    }

    public LazyEventDictionary(List<string> keys)
    {
        map = new Dictionary<string, GameEvent>();
        foreach (var key in keys)
        {
            map.Add(key, null);
        }
    }

    [JsonIgnore]
    public IEnumerable<GameEvent> Values
    {
        get
        {
            return map.Values;
        }
    }

    public GameEvent this[string key] {
        get
        {
            // Unknown IDs return null instead of throwing. A known but unloaded ID is loaded
            // through GameEventProvider and cached.
            if (!map.ContainsKey(key))
            {
                return null;
            }
            if (map[key] == null)
            {
                map[key] = GameEventProvider.LoadEvent(key);
            }
            return map[key];
        }
    }

    #region  Loading handling
    private List<string> toUnload = new List<string>();
    #endregion

    public void CollectDeadEvents()
    {
        toUnload.Clear();
        foreach (string eID in map.Keys)
        {
            // Qualifies a loaded event only if it is Finished, no GameEventContext holds it
            // (RefsCount) and it allows unloading. The key is kept with a null value, so a later
            // read reloads the event.
            if (map[eID] != null && map[eID].State == EventState.Finished && map[eID].RefsCount == 0 && map[eID].CanBeUnloaded())
            {
                toUnload.Add(eID);
            }
        }
        // Assignments wait for this second loop because changing map entries while enumerating
        // map.Keys would invalidate the enumerator.
        foreach (string eID in toUnload)
        {
            map[eID].ReleaseData();
            map[eID] = null;
        }
        toUnload.Clear();
    }

    internal void Clear()
    {
        map.Clear();
    }

    internal bool ContainsKey(string eId)
    {
        return map.ContainsKey(eId);
    }

    internal void Add(GameEvent ne)
    {
        map.Add(ne.ID, ne);
    }

    public void Flush() {
        map.Clear();
    }
}
