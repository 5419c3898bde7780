/*
 * Runs one game event as a MoonSharp Lua script and carries its state. The constructor compiles
 * the script text, taking it from GameEventProvider when none is passed. InitEvent then binds
 * game, UI, sound and helper objects into the script's globals. Lifecycle calls such as
 * CanWeStart, Begin, Step, IsEnded, End and Next each invoke the Lua global of the same name when
 * the script defines one. ignored_keys lists the engine's and InitEvent's globals, so Globals,
 * RestoreContexts and Clone handle only the script's own data. After ReleaseData the script is
 * null, so members that read it cannot be used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MoonSharp.Interpreter;

public class GameEvent : Model, System.IComparable<GameEvent> {
    /// <summary>
    /// Names of Lua globals that the lifecycle methods look up in the script's globals table.
    /// </summary>
    const string CAN_WE_START_FUNC = "CanWeStart";
    const string IS_ENDED_FUNC = "IsEnded";
    const string BEGIN_FUNC = "Begin";
    const string STEP_FUNC = "Step";
    const string LATER_STEP_FUNC = "LaterStep";
    const string END_FUNC = "End";
    const string NEXT_FUNC = "Next";
    const string SHOW_DIALOG = "ShowDialog";
    const string DURATION_KEY = "Duration";
    const string UPDATE_KEY = "Update";
    const string CAN_BE_UNLOADED = "CanBeUnloaded";

    public string ID;
    public int Priority;
    public int MinimumTurn;
    public EventState State;
    public int RefsCount;
    System.Guid _currentCellId;
    /// <summary>
    /// A released (Cleared) event also counts as finished.
    /// </summary>
    public bool Finished {
        get { return State == EventState.Finished || State == EventState.Cleared; }
    }
    Script script;
    public List<string> ignored_keys;
    /// <summary>
    /// Duration lives only as the Lua global "Duration", so JSON skips the property; the value is
    /// saved through Globals instead, because it is set after the ignored_keys snapshot.
    /// </summary>
    [JsonIgnore]
    public int Duration {
        get {
            // The Lua number is truncated, so 2.7 reads as 2.
            return (int)script.Globals.Get(DURATION_KEY).Number;
        }
        private set {
            script.Globals.Set(DURATION_KEY, DynValue.NewNumber(value));
        }
    }
    public int sortingOrder;
    [JsonIgnore]
    public System.Guid CurrentCellId {
        get {
            return _currentCellId;
        }

        // Storing Empty keeps the previous CurrentCell global. Any other id is looked up in the
        // model registry and exposed to Lua as a CellContext. A failure is logged, and the new id
        // is kept without updating CurrentCell.
        set {
            _currentCellId = value;
            if (value.Equals(System.Guid.Empty)) return;
            var cell = GetByID(_currentCellId) as Cell;
            try {
                var context = CellContext.ContextForCell(cell);
                var card = UserData.Create(context);
                script.Globals.Set("CurrentCell", card);
            }
            catch (System.Exception e) {
                UnityEngine.Debug.LogError("ALARM! " + _currentCellId + "\n" + e.Message);

            }
        }
    }
    /// <summary>
    /// Json.NET builds events through this constructor, so the script is recompiled first. Public
    /// settable members such as Globals are filled in afterwards.
    /// </summary>
    [JsonConstructor]
    public GameEvent(string id, string scriptTxt = "") : base() {
        ID = id;
        Log("Constructor");

        script = new Script();
        script.Options.ScriptLoader = new UnityScriptLoader();
        GameEventLogger logger = new GameEventLogger(ID);
        script.Options.DebugPrint = logger.Log;
        ignored_keys = new List<string>();
        // Snapshot of the globals the interpreter already holds before the script runs; these
        // names are never saved or cloned.
        foreach (var k in script.Globals.Keys) {
            ignored_keys.Add(k.CastToString());
        }
        Duration = -1;
        State = EventState.Off;
        RefsCount = 0;
        // A null or empty text falls back to the event asset. An unknown id gives an empty string,
        // which defines nothing.
        if (scriptTxt == string.Empty || scriptTxt == null) {
            scriptTxt = GameEventProvider.GetEventText(id);
        }
        // Runs the script's top level once, defining its functions and initial globals; ID names
        // the chunk in error messages.
        script.DoString(scriptTxt, null, ID);
    }

    ~GameEvent() {
    }
    void Log(string message) {
    }
    /// <summary>
    /// Must run after construction and before lifecycle calls whose Lua code uses these names.
    /// Objects passed as Type become static userdata, which scripts use to reach static members.
    /// The event itself is handed over through a WeakEventWrapper.
    /// </summary>
    public void InitEvent() {
        Log("InitEvent");
        var input = UserData.Create(typeof(SourceContext));
        var game_ref = UserData.Create(GameController.CurrentGameContext());
        var ui_ref = UserData.Create(new UIProxy(this));
        var event_ref_proxy = new WeakEventWrapper(this);
        var event_ref = UserData.Create(event_ref_proxy);
        var lm = UserData.Create(typeof(LocalizationManager));
        var effects = UserData.Create(new EffectProxy());
        var sound = UserData.Create(new SoundSystem());
        var steam = UserData.Create(new SteamWrapper());
        var info = UserData.Create(typeof(InfoWrapper));
        var cell_task_ctx = UserData.Create(typeof(CellTask));
        var building_ctx = UserData.Create(typeof(BuildingContext));

        // SetKey records each name in ignored_keys, so these bindings are never serialized. Clone
        // also skips them because the fresh copy defines them itself.
        SetKey("GC", game_ref);
        SetKey("UI", ui_ref);
        SetKey("LM", lm);
        SetKey("EF", effects);
        SetKey("SS", sound);
        SetKey("Steam", steam);
        SetKey("Info", info);
        SetKey("SourceContext", input);
        SetKey("EventRef", event_ref);
        SetKey("CellTask", cell_task_ctx);
        SetKey("BuildingContext", building_ctx);

    }

    /// <summary>
    /// Finished becomes true through the Cleared state.
    /// </summary>
    public void ReleaseData() {
        script.Globals.Clear();
        script = null;
        State = EventState.Cleared;
    }
    /// <summary>
    /// The Contains check keeps one ignored_keys entry per name even if InitEvent runs twice.
    /// </summary>
    void SetKey(string key, DynValue val) {
        Log("SetKey " + key);
        if (!ignored_keys.Contains(key)) {
            ignored_keys.Add(key);
        }
        script.Globals.Set(key, val);
    }

    /// <summary>
    /// The getter returns only the script's own data. It skips ignored names and functions,
    /// coroutines and CLR callbacks; a value ProtoProperty rejects is logged and dropped. The
    /// setter overlays entries without clearing others, and a failing entry is logged and skipped.
    /// </summary>
    public Dictionary<string, ProtoProperty> Globals {
        get {
            Dictionary<string, ProtoProperty> result = new Dictionary<string, ProtoProperty>();

            foreach (var k in script.Globals.Keys) {
                if (ignored_keys.Contains(k.CastToString())) continue;

                var value = script.Globals.Get(k);

                if (value.Type == DataType.Function
                    || value.Type == DataType.Thread
                    || value.Type == DataType.ClrFunction) { continue; }
                try {
                    result.Add(k.CastToString(), new ProtoProperty(value));
                }
                catch {
                    UnityEngine.Debug.LogErrorFormat("Error while serializing event \"{0}\" - key {1}", ID, k.CastToString());
                }
            }

            return result;
        }
        set {
            foreach (var pair in value) {
                try {
                    script.Globals.Set(pair.Key, pair.Value.ToDynValue(script));
                }
                catch {
                    UnityEngine.Debug.LogErrorFormat("Error while deserializing event \"{0}\" - key {1}\nError message: {2}", ID, pair.Key, string.Empty);
                }
            }
        }
    }

    public void SetString(string name, string o) {
        Log("SetString " + name);
        DynValue d = DynValue.NewString(o);
        script.Globals.Set(name, d);
    }

    public void SetNumber(string name, float o) {
        Log("SetNumber " + name);
        DynValue d = DynValue.NewNumber(o);
        script.Globals.Set(name, d);
    }
    /// <summary>
    /// bool, string, int, float and double become Lua values; all numbers pass through float, so
    /// the double 0.1 is stored as 0.100000001490116. Any other type becomes userdata, and scripts
    /// can reach its members only if InitEventSystem registered it.
    /// </summary>
    public void Set(string name, object o) {
        Log("Set " + name);
        if (o is bool) {
            SetBool(name, System.Convert.ToBoolean(o));
            return;
        }
        if (o is string) {
            SetString(name, o as string);
            return;
        }
        if (o is float || o is double || o is int) {
            SetNumber(name, System.Convert.ToSingle(o));
            return;
        }
        DynValue user_data = UserData.Create(o);
        script.Globals.Set(name, user_data);
    }

    void SetBool(string name, bool v) {
        Log("SetBool " + name);
        DynValue b = DynValue.NewBoolean(v);
        script.Globals.Set(name, b);
    }

    public void DoString(string code) {
        Log("DoString");
        // Runs in the event's own globals table, so the code can read and change the event's
        // state.
        script.DoString(code, script.Globals);
    }
    /// <summary>
    /// With no CanWeStart function the event may start. A script error is logged and also counts as
    /// true. Otherwise the result is the Boolean of the function's return value.
    /// </summary>
    public bool CanWeStart() {
        Log(CAN_WE_START_FUNC);
        try {
            if (script.Globals[CAN_WE_START_FUNC] == null) {
                return true;
            }
        }
        catch {
            Debug.LogErrorFormat("Exception in CanWeStart() function of {0} event! Message: {1}", ID, "PACHIMU?");
        }
        DynValue d = null;
        try {
            d = script.Call(script.Globals[CAN_WE_START_FUNC]);
        }
        catch (System.Exception e) {
            Debug.LogErrorFormat("Exception in CanWeStart() function of {0} event! Message: {1}", ID, e.Message);

            d = DynValue.True;
        }
        return d.Boolean;
    }

    /// <summary>
    /// Same pattern as CanWeStart, but the function lookup itself is not guarded.
    /// </summary>
    public bool CanBeUnloaded() {
        Log(CAN_BE_UNLOADED);
        if (script.Globals[CAN_BE_UNLOADED] == null) {
            return true;
        }

        DynValue d = null;
        try {
            d = script.Call(script.Globals[CAN_BE_UNLOADED]);
        }
        catch (System.Exception e) {
            Debug.LogErrorFormat("Exception in CanBeUnloaded() function of {0} event! Message: {1}", ID, e.Message);

            d = DynValue.True;
        }
        return d.Boolean;
    }

    /// <summary>
    /// State is set to Run before the script's Begin runs. CollectDeadKeys then drops globals that
    /// Begin set to nil. An error in Begin propagates, and State stays Run.
    /// </summary>
    public void Begin() {
        State = EventState.Run;
        SafeCall(BEGIN_FUNC);
        script.Globals.CollectDeadKeys();
    }

    /// <summary>
    /// Duration counts down only while positive, so the default -1 never changes. With Duration 3,
    /// three Steps bring it to 0, and IsEnded then returns true unless the script defines IsEnded.
    /// </summary>
    public void Step() {
        SafeCall(STEP_FUNC);
        if (Duration > 0) Duration--;
    }

    public void LaterStep() {
        SafeCall(LATER_STEP_FUNC);
    }

    public void Update() {
        SafeCall(UPDATE_KEY);
    }

    /// <summary>
    /// Without an IsEnded function the default Duration of -1 ends the event at once, unless the
    /// script sets Duration. Script errors return true, ending the event.
    /// </summary>
    public bool IsEnded() {
        if (script.Globals[IS_ENDED_FUNC] == null) {
            return Duration <= 0;
        }

        DynValue d = null;
        try {
            d = script.Call(script.Globals[IS_ENDED_FUNC]);
        }
        catch (InterpreterException ie) {
            Debug.LogErrorFormat("Exception in IsEnded() function of {0} event! Message: {1}", ID, ie.Message);
            Debug.Log(ie.Data);

            d = DynValue.True;
        }
        catch (System.Exception e) {
            Debug.LogErrorFormat("Exception in IsEnded() function of {0} event! Message: {1}", ID, e.Message);

            d = DynValue.True;
        }
        return d.Boolean;
    }

    /// <summary>
    /// Takes the first live Context whose ModelID matches the placeholder's ModelId, and returns
    /// null if none matches. Callers pass only ProtoContext values.
    /// </summary>
    Context TryToRestore(object o) {
        ProtoContext c = o as ProtoContext;
        var wr = Context.LiveContexts.Find(
            (System.WeakReference cc) => { return cc.IsAlive && (cc.Target as Context).ModelID() == c.ModelId; });
        if (wr == null || wr.Target == null) {
            Debug.LogError("Can't restore context in " + ID);
            return null;
        }
        else {
            return wr.Target as Context;
        }
    }
    /// <summary>
    /// After loading, swaps ProtoContext placeholders for live Context objects. It looks only at
    /// non-ignored globals that are userdata themselves, or userdata one level inside a table.
    /// Placeholders that cannot be matched are logged and left in place.
    /// </summary>
    internal void RestoreContexts() {
        foreach (var k in script.Globals.Keys) {
            if (ignored_keys.Contains(k.CastToString())) { continue; }
            var value = script.Globals.Get(k);
            if (value.Type == DataType.Table) {
                var table = value.Table;
                foreach (var innerKey in table.Keys) {
                    var innerValue = table.Get(innerKey);
                    if (innerValue.Type == DataType.UserData) {
                        var udValue = innerValue.ToObject();
                        if (udValue is ProtoContext == false)
                            continue;
                        Context context_backup = TryToRestore(udValue);
                        if (context_backup == null) {
                            Debug.LogError("cant restore context for model " + (udValue as ProtoContext).ModelId + " in event " + ID);
                            continue;
                        }
                        table.Set(innerKey, UserData.Create(context_backup));
                    }
                }
                script.Globals.Set(k, DynValue.NewTable(table));
            }
            else if (value.Type == DataType.UserData) {
                object ud;
                // Userdata whose ToObject throws is skipped.
                try {
                    ud = value.ToObject();
                    if (ud is ProtoContext == false)
                        continue;
                }
                catch {

                    continue;
                }
                Context context_backup = TryToRestore(ud);
                if (context_backup == null) {
                    Debug.LogFormat("Can't find context! Key: {0} - ModelId {1} - Event {2}", k.CastToString(), (ud as ProtoContext).ModelId, ID);
                    Debug.LogFormat("Model exist: {0}", GetByID((ud as ProtoContext).ModelId) != null);
                    continue;
                }
                else {
                    script.Globals.Set(k, UserData.Create(context_backup));
                }
            }

        }
    }

    /// <summary>
    /// If the script's End throws, State stays unchanged.
    /// </summary>
    public void End() {
        SafeCall(END_FUNC);
        State = EventState.Finished;
    }

    public void ShowDialog() {
        SafeCall(SHOW_DIALOG);
    }

    /// <summary>
    /// Expects End to return a table of strings, collected in the table's enumeration order. A
    /// missing function gives an empty list, and an error partway through returns what was
    /// collected so far.
    /// </summary>
    public List<string> Next() {
        Log(NEXT_FUNC);
        List<string> res = new List<string>();
        if (script.Globals[NEXT_FUNC] == null) {
            return res;
        }
        try {
            var rt = script.Call(script.Globals[NEXT_FUNC]);
            var table = rt.Table;
            foreach (var e in table.Values)
            {
                res.Add(e.String);
            }
        }
        catch (InterpreterException ie) {
            Debug.LogErrorFormat("Exception in Next() function of {0} event! Message: {1}", ID, ie.Message);
            Debug.Log(ie.Data);
        }
        catch (System.Exception e) {
            Debug.LogErrorFormat("Exception in Next() function of {0} event! Message: {1}", ID, e.Message);
        }

        return res;
    }

    public bool HasValue(string name) {
        Log("HasValue" + name);
        return script.Globals[name] != null;
    }
    /// <summary>
    /// Truncates the value, and returns 0 when the global is missing.
    /// </summary>
    public int GetInt(string name) {
        Log("GetInt" + name);
        return HasValue(name) ? (int)script.Globals.Get(name).Number : 0;
    }
    public DynValue Get(string name) {
        Log("Get" + name);
        // Returns C# null rather than a Lua nil when the global is missing.
        if (!HasValue(name)) { return null; }
        var res = script.Globals.Get(name);
        if (res.Type == DataType.Table) {
            res = res.AsReadOnly();
        }
        return res;
    }

    /// <summary>
    /// Only a missing function is tolerated; errors inside the script propagate to the caller.
    /// </summary>
    public void SafeCall(string function_name) {
        Log(function_name);
        if (script.Globals[function_name] == null) {
            return;
        }
        script.Call(script.Globals[function_name]);
    }

    /// <summary>
    /// A missing function or a script error returns default_value.
    /// </summary>
    public float SafeCallWithFloat(string name, float default_value = 0f) {
        Log("SafeCallWithFloat" + name);
        if (script.Globals[name] == null) {
            return default_value;
        }

        DynValue d = null;
        try {
            d = script.Call(script.Globals[name]);
        }
        catch (InterpreterException ie) {
            Debug.LogErrorFormat("Exception in {0} function of {1} event! Message: {2}", name, ID, ie.Message);

            return default_value;
        }
        catch (System.Exception e) {
            Debug.LogErrorFormat("Exception in {2} function of {0} event! Message: {1}", ID, e.Message, name);

            return default_value;
        }

        return (float)d.Number;
    }

    /// <summary>
    /// param becomes the Lua arguments. The first result goes through ToObject, so a Lua number
    /// returns as a double.
    /// </summary>
    public object SafeCallWithObject(string name, params object[] param) {
        Log("SafeCallWithObject" + name);
        if (script.Globals[name] == null) {
            return null;
        }

        DynValue d = null;
        try {
            d = script.Call(script.Globals[name], param);
        }
        catch (InterpreterException ie) {
            Debug.LogErrorFormat("Exception in {2} function of {0} event! Message: {1}", ID, ie.Message, name);
            return null;
        }
        catch (System.Exception e) {
            Debug.LogErrorFormat("Exception in {2} function of {0} event! Message: {1}", ID, e.Message, name);
            return null;
        }

        return d.ToObject();
    }

    /// <summary>
    /// The copy gets the id ID_&lt;new guid&gt; and a fresh script compiled from the original ID's
    /// asset. It receives only non-table globals that the fresh script does not define after
    /// InitEvent. For example, the original's Duration of 5 is not copied, because the fresh
    /// constructor already set Duration to -1.
    /// </summary>
    public GameEvent Clone() {
        Log("Clone");
        GameEvent new_event = new GameEvent(ID + "_" + System.Guid.NewGuid(), GameEventProvider.GetEventText(ID));
        new_event.InitEvent();
        List<string> existed_keys = new List<string>();
        foreach (var key in new_event.script.Globals.Keys) {
            existed_keys.Add(key.CastToString());
        }
        foreach (var key in script.Globals.Keys) {
            try {
                if (existed_keys.Contains(key.CastToString())) { continue; }

                if (script.Globals.Get(key).Type != DataType.Table) { new_event.script.Globals.Set(key, script.Globals.Get(key)); }
            }
            catch (System.Exception) {
                Debug.LogErrorFormat("Error while cloning event \"{0}\" - key {1}", ID, key.CastToString());
            }
        }
        return new_event;
    }

    public int CompareTo(GameEvent other) {

        // Orders by sortingOrder only; equal values compare as 0.
        return sortingOrder.CompareTo(other.sortingOrder);
    }

    /// <summary>
    /// These three ask global game state by ID, not this instance's State, so a clone with its new
    /// ID is tracked separately.
    /// </summary>
    public bool IsRun {
        get { return GameEventController.Instance.IsEventActive(ID); }
    }
    public bool IsEnd {
        get {
            return GameContext.Current.WasEventEnded(ID);
        }
    }
    public bool WasRun {
        get {
            return GameContext.Current.WasEventRun(ID);
        }
    }
}
