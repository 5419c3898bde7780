/*
 * Tracks one resource's stock and the sources that produce or consume it, computes net per-turn
 * production from them, and registers itself in a static map keyed by resource ID so other
 * contexts can look it up. Per-type totals and buffs are cached and rebuilt lazily on the next
 * read after a dependency reports a change. Locks set by PreCollect stay until ResetSources clears
 * them, so PreCollect, then Collect, then ResetSources is the order that lets Collect run with the
 * locks applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourceContext : Context
{
    private Resource resource;
    /// <summary>
    /// Starts false so the first read builds the cache.
    /// </summary>
    private bool isCacheActual = false;

    /// <summary>
    /// Per source type, a six-slot array indexed by the column constants below: summed production
    /// and consumption, then the products of local and global production and consumption buffs.
    /// </summary>
    private Dictionary<SourceType, float[]> cachedSourceMap;
    /// <summary>
    /// Net productivity per source type, floored to an int.
    /// </summary>
    private Dictionary<SourceType, int> cahcedProductivityForSource;
    private const int PRODUCTION_COLUMN = 0;
    private const int CONSUMPTION_COLUMN = 1;
    private const int PRODUCTION_BUFF_COLUMN = 2;
    private const int CONSUMPTION_BUFF_COLUMN = 3;
    private const int GLOBAL_PRODUCTION_BUFF_COLUMN = 4;
    private const int GLOBAL_CONSUMPTION_BUFF_COLUMN = 5;

    private Dictionary<Guid, SourceContext> sources;

    public ResourceContext(Resource _resource)
    {
        cahcedProductivityForSource = new Dictionary<SourceType, int>();
        cachedSourceMap = new Dictionary<SourceType, float[]>();

        resource = _resource;
        sources = new Dictionary<Guid, SourceContext>();
        foreach (Source s in resource.Sources)
        {
            // Duplicate source IDs in the model keep the first entry and log a warning.
            if (!sources.ContainsKey(s.SourceID))
            {
                SourceContext sc = new SourceContext(s);
                // Registers this context as a dependency of the source, as AddSource also does.
                sc.AddDependecy(this);
                sources.Add(s.SourceID, sc);
            }
            else
            {
                Debug.LogWarningFormat("Source dublication in {0}, SourceId - {1}", resource.ID, s.SourceID);
            }
        }

        // Dictionary.Add throws if a context with this resource ID is already registered and not
        // yet flushed.
        map.Add(resource.ID, this);
    }

    /// <summary>
    /// Global registry filled by the constructor; after Flush, ContextForResource returns null for
    /// every ID until contexts are rebuilt.
    /// </summary>
    private static Dictionary<string, ResourceContext> map = new Dictionary<string, ResourceContext>();

    public static ResourceContext ContextForResource(string r)
    {
        if (map.ContainsKey(r))
        {
            return map[r];
        }
        else
            return null;
    }

    public static void Flush()
    {
        map.Clear();
    }

    public override void OnDependencyChanded()
    {
        // Only marks the cache stale; the rebuild waits until a value is read.
        isCacheActual = false;
        NotifySubscribers();
    }

    private void UpdateCahcedValues()
    {
        // The source map must be rebuilt first because productivity is computed from it.
        RecalculateSourceMap();
        RecalculateProductivityForSources();
        isCacheActual = true;
    }

    public override System.Guid ModelID()
    {
        return resource.ModelID;
    }

    public SourceContext GetSourceById(Guid id)
    {
        if (sources.ContainsKey(id))
            return sources[id];
        else
            return null;
    }

    public void PreCollect()
    {
        float netProduction = Production;
        float freedConsumption = 0f;
        // Example: Count 5 and Production -12 leave -7. Task sources are locked one at a time,
        // each adding its consumption times the product of all global consumption buffs and its
        // type's consumption buff, until the freed amount brings the total to zero or above. With
        // neutral buffs, sources consuming 4 then 3 would both be locked. Locking follows
        // dictionary order, and only CellTask or BuildingTask sources are locked.
        if (Count + netProduction < 0)
        {
            foreach (SourceContext sous in sources.Values)
            {
                if (sous.Model is CellTask || sous.Model is BuildingTask)
                {
                    freedConsumption += sous.Consumption * GetGlobalConsBuff() * GetConsBuff(sous.SourceType);
                    sous.Locked = true;
                    if (Count + netProduction + freedConsumption >= 0f)
                    {
                        break;
                    }
                }
            }
        }
    }

    public void Collect()
    {
        // Count's setter clamps the result at zero and may queue the zero-level event.
        Count += Production;
    }

    public void ResetSources()
    {
        // Clears every lock on this resource's sources.
        foreach (SourceContext sous in sources.Values)
        {
            if (sous.Locked)
            {
                sous.Locked = false;
            }
        }
    }

    public string ID
    {
        get { return resource.ID; }
    }

    public string IconId
    {
        get { return resource.IconId; }
    }

    public string IconBackgroundId
    {
        get { return resource.IconBackgroundId; }
    }

    public float Production
    {
        get
        {
            // A sum of floored per-type values, so it is a whole number stored as a float.
            float prod_production = 0;
            foreach (SourceType type in SourceType.GetAll())
            {
                prod_production += GetProductivityForSource(type);
            }
            return prod_production;
        }
    }

    public float PositiveProduction
    {
        get
        {
            float prod_production = 0;
            foreach (SourceType type in SourceType.GetAll())
            {
                float prod = GetProductivityForSource(type);
                // Negative per-type results are skipped, so consumption never lowers this total.
                if (prod > 0)
                {
                    prod_production += prod;
                }
            }
            return prod_production;
        }
    }

    public float Count
    {
        get { return resource.Count; }
        set
        {
            // A negative value stores 0 and queues the zero-level event when one is set; an exact
            // 0 does not queue it. Example: Count 3 plus Production -5 stores 0 and fires the
            // event.
            resource.Count = Mathf.Max(0, value);
            if (value < 0 && resource.ZeroLevelEventId != null && !resource.ZeroLevelEventId.Equals(string.Empty))
            {
                GameEventController.Instance.AddEventToQueue(resource.ZeroLevelEventId);
            }
            NotifySubscribers();
        }
    }

    public bool IsUnlocked
    {
        get { return resource.IsUnlocked; }
        set
        {
            resource.IsUnlocked = value;
            NotifySubscribers();
            // After notifying, every cell in the current city recomputes its productivity through
            // UpdateProductivity.
            foreach (CellContext c in GameContext.Current.City.Cells.Values)
            {
                c.UpdateProductivity();
            }
        }
    }

    public void AddSource(SourceContext sourceContext)
    {
        // A source with the same ID is replaced both in the lookup and in the model's Sources
        // list, so this path leaves one model entry per source ID.
        if (sources.ContainsKey(sourceContext.SourceID))
        {
            sources.Remove(sourceContext.SourceID);
            sources[sourceContext.SourceID] = sourceContext;
            Source s = resource.Sources.Find((Source i) => i.SourceID.Equals(sourceContext.SourceID));
            if (s != null) resource.Sources.Remove(s);
            resource.Sources.Add(sourceContext.source);
        }
        else
        {
            sources.Add(sourceContext.SourceID, sourceContext);
            resource.Sources.Add(sourceContext.source);
        }
        sourceContext.AddDependecy(this);
        NotifySubscribers();
    }

    public void RemoveSource(SourceContext sourceContext)
    {
        RemoveSource(sourceContext.SourceID);
    }

    public void RemoveSource(Model model)
    {
        // Looks the source up by the model's ModelID.
        RemoveSource(model.ModelID);
    }

    public void RemoveSource(Guid sourceId)
    {
        // Throws KeyNotFoundException if the ID is not registered. The source's subscribers are
        // notified before it is detached from this context and from the model.
        sources[sourceId].NotifySubscribers();
        sources[sourceId].RemoveDependecy(this);
        resource.Sources.Remove(sources[sourceId].source);
        sources.Remove(sourceId);
        NotifySubscribers();
    }

    public string Description
    {
        get { return resource.Description; }
    }

    public string Name
    {
        get { return resource.Name; }
    }

    public string ExtraTip
    {
        get { return resource.ExtraTip; }
    }

    public bool IsTipLocked
    {
        // True while a non-empty extra tip is set; DeleteExtraTip stores an empty string, which
        // makes this false.
        get { return resource.ExtraTip != null && !resource.ExtraTip.Equals(string.Empty); }
    }

    public void SetExtraTip(string msg)
    {
        resource.ExtraTip = msg;
        NotifySubscribers();
    }

    public void DeleteExtraTip()
    {
        resource.ExtraTip = string.Empty;
        NotifySubscribers();
    }

    public float GetProductivityForSource(string type_id)
    {
        return GetProductivityForSource(SourceType.GetByID(type_id));
    }

    /// <summary>
    /// Rebuilds the cache first if a dependency change has marked it stale.
    /// </summary>
    private Dictionary<SourceType, float[]> GetSourceMap()
    {
        if (!isCacheActual)
        {
            UpdateCahcedValues();
        }

        return cachedSourceMap;
    }

    private void RecalculateSourceMap()
    {
        cachedSourceMap.Clear();
        foreach (SourceType type in SourceType.GetAll())
        {
            // Sums start at 0 and buff products at 1, so a type with no sources yields 0 flow and
            // neutral buffs.
            float[] arr = new float[6] { 0, 0, 1, 1, 1, 1 };
            cachedSourceMap.Add(type, arr);
        }
        foreach (KeyValuePair<Guid, SourceContext> kv in sources)
        {
            // Locked sources add no production or consumption, but their buffs still multiply into
            // their type's columns. Example: two unlocked sources of one type, with production 10
            // and 4 and ProdBuff 1.5 and 1, give production 14 and buff 1.5.
            if (!kv.Value.Locked)
            {
                cachedSourceMap[kv.Value.SourceType][PRODUCTION_COLUMN] += kv.Value.Production;
                cachedSourceMap[kv.Value.SourceType][CONSUMPTION_COLUMN] += kv.Value.Consumption;
            }
            cachedSourceMap[kv.Value.SourceType][PRODUCTION_BUFF_COLUMN] *= kv.Value.ProdBuff;
            cachedSourceMap[kv.Value.SourceType][CONSUMPTION_BUFF_COLUMN] *= kv.Value.ConsBuff;
            cachedSourceMap[kv.Value.SourceType][GLOBAL_PRODUCTION_BUFF_COLUMN] *= kv.Value.GlobalProdBuff;
            cachedSourceMap[kv.Value.SourceType][GLOBAL_CONSUMPTION_BUFF_COLUMN] *= kv.Value.GlobalConsBuff;
        }
    }

    public int GetProductivityForSource(SourceType sourceType)
    {
        if (!isCacheActual)
        {
            UpdateCahcedValues();
        }

        // The indexer throws if the type was not returned by SourceType.GetAll at the last
        // rebuild.
        return cahcedProductivityForSource[sourceType];
    }

    private void RecalculateProductivityForSources()
    {
        cahcedProductivityForSource.Clear();

        foreach (SourceType sourceType in SourceType.GetAll())
        {
            float[] arr = cachedSourceMap[sourceType];
            // Own flow: production times local and global production buffs, minus consumption
            // times local and global consumption buffs.
            float result = arr[PRODUCTION_COLUMN] * arr[PRODUCTION_BUFF_COLUMN] * arr[GLOBAL_PRODUCTION_BUFF_COLUMN] -
                           arr[CONSUMPTION_COLUMN] * arr[CONSUMPTION_BUFF_COLUMN] * arr[GLOBAL_CONSUMPTION_BUFF_COLUMN];

            foreach (KeyValuePair<SourceType, float[]> pair in cachedSourceMap)
            {
                if (pair.Key == sourceType)
                {
                    continue;
                }
                // This type's global buffs also scale every other type's raw flow by their excess
                // over 1. Example: type A produces 10 with global buff 1.2 and type B produces 20
                // with all buffs 1; A gets 12 + 20 × 0.2 = 16, and B gets 20 + 10 × 0 = 20.
                result += pair.Value[PRODUCTION_COLUMN] * (arr[GLOBAL_PRODUCTION_BUFF_COLUMN] - 1);
                result -= pair.Value[CONSUMPTION_COLUMN] * (arr[GLOBAL_CONSUMPTION_BUFF_COLUMN] - 1);
            }

            // Floors toward negative infinity, so 16.7 becomes 16 and -2.5 becomes -3.
            cahcedProductivityForSource.Add(sourceType, Mathf.FloorToInt(result));
        }
    }

    public float GetProductivityForSourceBrutto(SourceType sourceType)
    {
        Dictionary<SourceType, float[]> sourceMap = GetSourceMap();
        // Brutto values use only the local buff and leave global buffs out.
        return sourceMap[sourceType][PRODUCTION_COLUMN] * sourceMap[sourceType][PRODUCTION_BUFF_COLUMN];
    }

    public float GetConsumptionForSourceBrutto(SourceType sourceType)
    {
        Dictionary<SourceType, float[]> sourceMap = GetSourceMap();
        return sourceMap[sourceType][CONSUMPTION_COLUMN] * sourceMap[sourceType][CONSUMPTION_BUFF_COLUMN];
    }

    public float GetGlobalProdBuffForSource(SourceType sourceType)
    {
        return GetSourceMap()[sourceType][GLOBAL_PRODUCTION_BUFF_COLUMN];
    }

    public float GetGlobalConsBuffForSource(SourceType sourceType)
    {
        return GetSourceMap()[sourceType][GLOBAL_CONSUMPTION_BUFF_COLUMN];
    }

    public float GetProdBuff(string sourceType)
    {
        return GetProdBuff(SourceType.GetByID(sourceType));
    }

    public float GetConsBuff(string sourceType)
    {
        return GetConsBuff(SourceType.GetByID(sourceType));
    }

    public float GetProdBuff(SourceType sourceType)
    {
        return GetSourceMap()[sourceType][PRODUCTION_BUFF_COLUMN];
    }

    public float GetConsBuff(SourceType sourceType)
    {
        return GetSourceMap()[sourceType][CONSUMPTION_BUFF_COLUMN];
    }

    public float GetGlobalProdBuff()
    {
        // Product of the global production buffs across all source types; this is 1 when every
        // type is neutral.
        float result = 1;
        foreach (KeyValuePair<SourceType, float[]> pair in GetSourceMap())
        {
            result *= pair.Value[GLOBAL_PRODUCTION_BUFF_COLUMN];
        }
        return result;
    }

    public float GetGlobalConsBuff()
    {
        float result = 1;
        foreach (KeyValuePair<SourceType, float[]> pair in GetSourceMap())
        {
            result *= pair.Value[GLOBAL_CONSUMPTION_BUFF_COLUMN];
        }
        return result;
    }
}
