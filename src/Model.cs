using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

/// <summary>
/// Every model registers itself under a new Guid in one static map, and GetByID resolves through
/// it. The map is concurrent because finalizers run on the collector's thread.
/// </summary>
public class Model {
    Guid _modelId;
    static ConcurrentDictionary<Guid, Model> guidToModelMap = null;
    /// <summary>
    /// Clearing ids first makes later ModelID setters and finalizers find nothing to remove.
    /// </summary>
    public static void Flush() {
        if (guidToModelMap == null) {
            return;
        }
        var modelsToDelete = new List<Model>(guidToModelMap.Values);
        foreach (var k in modelsToDelete) {
            k.ModelID = Guid.Empty;
        }
        guidToModelMap.Clear();
    }

    static Predicate<Model> ed;

    public static List<Model> getCells() {
        return new List<Model>(guidToModelMap.Values).FindAll((m) => m is Cell);
    }

    public static Model GetByID(Guid id) {
        Model res = null;
        // Throws if no model has been constructed yet, because the map is still null.
        if (!guidToModelMap.TryGetValue(id, out res)) {
            return null;
        }
        return res;
    }

    [JsonProperty]
    public Guid ModelID {
        get { return _modelId; }
        // Changing the id moves the entry; Empty unregisters it, and an id already taken leaves
        // this object unregistered. Only this object's own entry is removed.
        set {
            ((ICollection<KeyValuePair<Guid, Model>>)guidToModelMap).Remove(new KeyValuePair<Guid, Model>(_modelId, this));
            _modelId = value;
            if (_modelId != Guid.Empty) {
                guidToModelMap.TryAdd(_modelId, this);
            }
        }
    }

    public Model() {
        if (guidToModelMap == null) {
            guidToModelMap = new ConcurrentDictionary<Guid, Model>();
        }
        _modelId = System.Guid.NewGuid();
        guidToModelMap.TryAdd(ModelID, this);
    }

    /// <summary>
    /// Entries in the static map keep models reachable, so this runs only after an entry is gone;
    /// an entry of another model under the same id stays.
    /// </summary>
    ~Model() {
        ((ICollection<KeyValuePair<Guid, Model>>)guidToModelMap).Remove(new KeyValuePair<Guid, Model>(ModelID, this));
        ModelID = System.Guid.Empty;
    }
}
