/*
 * Loads event scripts from the Resources folder "events/" into a static cache keyed by asset name,
 * and hands their text to GameEvent. Before the first load it registers the CLR types that scripts
 * may touch with MoonSharp. GetEventText and LoadEvent fill the cache on first use through
 * GetAllEvents. GetAllEvents repeats the type registration on every call but loads the assets only
 * once. Flush empties the cache, so the next call reloads it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MoonSharp.Interpreter;

public class GameEventProvider {
    /// <summary>
    /// Null means not yet loaded.
    /// </summary>
    static Dictionary<string, TextAsset> assets = null;

    /// <summary>
    /// Scripts can reach members of a wrapped object only if its type is registered. Each closed
    /// generic collection is its own type, so each one is listed separately.
    /// </summary>
    public static void InitEventSystem() {
        UserData.RegisterType<WeakEventWrapper>(InteropAccessMode.Default);
        UserData.RegisterType<Vector3>(InteropAccessMode.Default);
        UserData.RegisterType<LazyEventDictionary>(InteropAccessMode.Default);
        UserData.RegisterType<SoundSystem>(InteropAccessMode.Default);
        UserData.RegisterType<CellTask>(InteropAccessMode.Default);
        UserData.RegisterType<BuildingLevel>(InteropAccessMode.Default);
        UserData.RegisterType<GameContext>(InteropAccessMode.Default);
        UserData.RegisterType<ResourcesContext>(InteropAccessMode.Default);
        RegisterDataSetFor<ResourceContext>();
        RegisterDataSetFor<ProtoContext>();
        RegisterDataSetFor<BuildingTaskContext>();
        

        UserData.RegisterType<SourceContext>(InteropAccessMode.Default);
        UserData.RegisterType<MapContext>(InteropAccessMode.Default);
        UserData.RegisterType<MapObjectContext>(InteropAccessMode.Default);
        UserData.RegisterType<CellTaskContext>(InteropAccessMode.Default);
        UserData.RegisterType<UIProxy>(InteropAccessMode.Default);
        UserData.RegisterType<EffectProxy>(InteropAccessMode.Default);
        UserData.RegisterType<LocalizationManager>(InteropAccessMode.Default);
        // register typed structures
        UserData.RegisterType<Dictionary<string, int>>(InteropAccessMode.Default);
        UserData.RegisterType<Dictionary<string, float>>(InteropAccessMode.Default);
        UserData.RegisterType<Dictionary<int, List<string>>>(InteropAccessMode.Default);
        UserData.RegisterType<Dictionary<int, List<string>>.KeyCollection>(InteropAccessMode.Default);
        UserData.RegisterType<Dictionary<int, List<string>>.ValueCollection>(InteropAccessMode.Default);
        UserData.RegisterType<List<string>>(InteropAccessMode.Default);
        
        UserData.RegisterType<KeyValuePair<int,List<string>>>(InteropAccessMode.Default);
        UserData.RegisterType<KeyValuePair<string, int>>(InteropAccessMode.Default);
        UserData.RegisterType<KeyValuePair<string, float>>( InteropAccessMode.Default);

        UserData.RegisterType<List<Tuple<CellTask, CellContext>>>(InteropAccessMode.Default);
        UserData.RegisterType<List<Tuple<CellTaskContext,CellContext>>>(InteropAccessMode.Default);

        UserData.RegisterType<Tuple<CellTask, CellContext>>(InteropAccessMode.Default);
        UserData.RegisterType<Tuple<CellTaskContext, CellContext>>(InteropAccessMode.Default);
        RegisterDataSetFor<CellType>();      
        RegisterDataSetFor<GameEvent>();
        RegisterDataSetFor<CellContext>();
        RegisterDataSetFor<CellResourceContext>();
        RegisterDataSetFor<TechContext>();
        RegisterDataSetFor<CultContext>();
        RegisterDataSetFor<TribeCultContext>();
        RegisterDataSetFor<DirectionContext>();
        RegisterDataSetFor<BuildingContext>();
        RegisterDataSetFor<CultResourceContext>();
        RegisterDataSetFor<StartBonusContext>();

        UserData.RegisterType<SteamWrapper>(InteropAccessMode.Default);
        UserData.RegisterType<InfoWrapper>(InteropAccessMode.Default);
    }

    /// <summary>
    /// Registers T together with Dictionary&lt;string, T&gt;, its KeyValuePair and List&lt;T&gt;,
    /// so scripts can walk collections of T.
    /// </summary>
    static void RegisterDataSetFor<T>() {
        UserData.RegisterType<T>(InteropAccessMode.Default);
        UserData.RegisterType<Dictionary<string, T>>(InteropAccessMode.Default);
        UserData.RegisterType<KeyValuePair<string, T>>( InteropAccessMode.Default);
        UserData.RegisterType<List<T>>(InteropAccessMode.Default);
    }

    /// <summary>
    /// An unknown id returns an empty string.
    /// </summary>
    public static string GetEventText(string id) {
        if (assets == null) {
            GetAllEvents();
        }
        string result = string.Empty;
        if (assets.ContainsKey(id)) {
            result = assets[id].text;
        }

        return result;
    }

    /// <summary>
    /// Builds the event, binds its globals and restores saved contexts. An exception is logged, and
    /// an unknown id or a constructor failure returns null.
    /// </summary>
    public static GameEvent LoadEvent(string id) {
        GameEvent ev = null;
        if (assets == null) {
            GetAllEvents();
        }
        if (assets.ContainsKey(id)) {
            try {
                ev = new GameEvent(id);
                ev.InitEvent();
                ev.RestoreContexts();
            }
            catch (System.Exception e) {
                Debug.LogError("Error reading script " + id);
                Debug.LogError(e.Message);
            }
        }
        if (ev == null) {
            Debug.LogError("Failed to load event! ID: " + id);
        }
        return ev;
    }

    public static List<string> GetAllEvents() {
        InitEventSystem();
        List<string> res = new List<string>();

        LoadAssets(res);

        return res;
    }

    /// <summary>
    /// Asset names must be unique, or Add throws. Later calls only append the cached names to res.
    /// </summary>
    static void LoadAssets(List<string> res) {
        if (assets == null) {
            assets = new Dictionary<string, TextAsset>();
            foreach (TextAsset asset in Resources.LoadAll<TextAsset>("events/")) {
                assets.Add(asset.name, asset);
            }
        }
        res.AddRange(assets.Keys);
    }

    /// <summary>
    /// Only the text cache is dropped; type registrations stay.
    /// </summary>
    public static void Flush() {
        assets = null;
    }
}
