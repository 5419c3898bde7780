// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): listener lists
// called in order on Invoke. Persistent calls (what a scene or prefab file holds, set by the host
// through Engine.AddPersistentListener) come first, are kept by RemoveAllListeners and are copied by
// Instantiate onto the copied targets; run-time listeners are not copied (Unity cannot run here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized]
        internal readonly List<Delegate> listeners = new List<Delegate>();
        [NonSerialized]
        internal readonly List<Delegate> persistent = new List<Delegate>();

        internal IEnumerable<Delegate> Calls()
        {
            var calls = new List<Delegate>(persistent);
            calls.AddRange(listeners);
            return calls;
        }

        internal UnityEventBase CopyWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate call in persistent)
            {
                if (call.Target is Object target && map.TryGetValue(target, out Object mapped))
                    copy.persistent.Add(Delegate.CreateDelegate(call.GetType(), mapped, call.Method));
                else
                    copy.persistent.Add(call);
            }
            return copy;
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.RemoveAll(l => l.Equals(call));
        }

        public void Invoke()
        {
            foreach (Delegate listener in Calls())
                ((UnityAction)listener)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate listener in Calls())
                ((UnityAction<T0>)listener)(arg0);
        }
    }
}
