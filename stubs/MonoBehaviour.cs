// Stand-in for Unity's MonoBehaviour (coroutines, Invoke) and for Unity's way of calling message
// methods (Awake, Start, Update, OnDestroy...) found by name through reflection (Unity cannot run here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Scheduler.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Scheduler.Stop(routine);
        }

        public void Invoke(string methodName, float time)
        {
            Scheduler.Invoke(this, methodName, time);
        }
    }

    /// <summary>Finds and calls message methods: private or public, the most derived declaration, no parameters.</summary>
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                found = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
                if (found != null)
                    break;
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour target, string name)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method != null)
                Call(target, method);
        }

        /// <summary>Calls the method; a returned IEnumerator is started as a coroutine; exceptions are logged like Unity does.</summary>
        internal static void Call(MonoBehaviour target, MethodInfo method)
        {
            try
            {
                object result = method.Invoke(target, null);
                if (result is IEnumerator routine)
                    target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }
}
