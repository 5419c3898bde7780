// Stand-in for Unity's coroutine machinery (Coroutine, WaitForSeconds, AsyncOperation as a yield
// instruction) and MonoBehaviour.Invoke: a scheduler that the frame loop steps once per frame
// (Unity cannot run here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        private bool allowActivation = true;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }

        public bool allowSceneActivation
        {
            get { return allowActivation; }
            set { allowActivation = value; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitingFor;
        internal int resumeFrame;
        internal double resumeTime;

        internal Coroutine()
        {
        }
    }

    /// <summary>Runs coroutines and delayed invokes; stepped by the frame loop.</summary>
    internal static class Scheduler
    {
        private const double Epsilon = 1e-6;

        private sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

        internal static void Clear()
        {
            foreach (Coroutine c in coroutines)
                c.done = true;
            coroutines.Clear();
            invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy || !Runtime.IsLive(owner.gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(Coroutine co)
        {
            if (co == null)
                return;
            co.done = true;
            co.stack.Clear();
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == (object)owner)
                    Stop(co);
        }

        internal static void StopAllIn(GameObject go)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner.go == (object)go)
                    Stop(co);
        }

        /// <summary>Runs the coroutine until its next yield (nested enumerators run in the same call).</summary>
        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                    return;
                }
                if (co.done)
                    return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        ResumeWaitersOf(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingFor = yielded;
                co.resumeFrame = Time.frameNumber + 1;
                if (yielded is WaitForSeconds wait)
                    co.resumeTime = Time.timeValue + wait.seconds;
                return;
            }
        }

        private static void ResumeWaitersOf(Coroutine finished)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.waitingFor == finished && Alive(co))
                    Step(co);
        }

        private static bool Alive(Coroutine co)
        {
            return !co.owner.destroyed && co.owner.go.activeInHierarchy && Runtime.IsLive(co.owner.go);
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.waitingFor)
            {
                case WaitForSeconds _:
                    return Time.timeValue >= co.resumeTime - Epsilon;
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return Time.frameNumber >= co.resumeFrame;
            }
        }

        /// <summary>The frame's coroutine pass: resumes every coroutine whose wait is over, then runs due invokes.</summary>
        internal static void RunFrame()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                    continue;
                if (!Alive(co))
                    Stop(co);
                else if (Ready(co))
                    Step(co);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (PendingInvoke pending in invokes.ToArray())
            {
                if (pending.due - Epsilon > Time.timeValue)
                    continue;
                invokes.Remove(pending);
                if (pending.owner.destroyed)
                    continue;
                MethodInfo method = Messages.Find(pending.owner.GetType(), pending.method);
                if (method == null)
                    Debug.LogError("Trying to Invoke method: " + pending.owner.GetType().Name + "." + pending.method + " couldn't be called.");
                else
                    Messages.Call(pending.owner, method);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = methodName, due = Time.timeValue + delay });
        }
    }
}
