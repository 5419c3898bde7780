// Stand-in for Unity's player loop and object bookkeeping: the live hierarchy, Awake/Start/Update/
// LateUpdate/OnGUI/OnDestroy in frame order, deferred destruction, scene loading and the OnMouse*
// messages (Unity cannot run here). Internal; the host drives it through Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> templates = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly HashSet<GameObject> openPrefabs = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string currentScene;
        internal static int deferDepth;
        internal static bool inFrame;

        private static readonly List<Component> pendingAwake = new List<Component>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<AsyncOperation> sceneOperations = new List<AsyncOperation>();
        private static string pendingSceneLoad;
        private static GameObject mouseDownTarget;
        private static GameObject hoverTarget;

        // ---- hierarchy ----

        internal static void AddRoot(GameObject go)
        {
            (go.isTemplate ? templates : roots).Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (!roots.Remove(go))
                templates.Remove(go);
        }

        internal static int RootIndex(GameObject go)
        {
            int i = roots.IndexOf(go);
            return i >= 0 ? i : templates.IndexOf(go);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            List<GameObject> list = roots.Contains(go) ? roots : templates;
            list.Remove(go);
            list.Insert(Math.Clamp(index, 0, list.Count), go);
        }

        /// <summary>Live: not destroyed and not inside a prefab template.</summary>
        internal static bool IsLive(GameObject go)
        {
            if (go.destroyed)
                return false;
            Transform t = go.transform;
            while (t.parentTransform != null)
                t = t.parentTransform;
            return !t.gameObject.isTemplate;
        }

        internal static bool IsLiveAndActive(GameObject go)
        {
            return go.activeInHierarchy && IsLive(go);
        }

        /// <summary>The object and its descendants in hierarchy order; without includeInactive only active-in-hierarchy ones.</summary>
        internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            // Without includeInactive, objects switched off themselves are skipped with what is under
            // them; an inactive parent above the start does not count, which the game relies on when it
            // fills a button it has just put into a hidden dialog.
            if (!includeInactive && !go.activeSelfValue)
                yield break;
            var stack = new Stack<Transform>();
            stack.Push(go.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                if (!includeInactive && !t.gameObject.activeSelfValue)
                    continue;
                yield return t.gameObject;
                for (int i = t.children.Count - 1; i >= 0; i--)
                    stack.Push(t.children[i]);
            }
        }

        internal static List<GameObject> Subtree(GameObject go, bool includeInactive)
        {
            return new List<GameObject>(Walk(go, includeInactive));
        }

        /// <summary>Every live GameObject in hierarchy order (roots in order, DontDestroyOnLoad ones included).</summary>
        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive)
        {
            foreach (GameObject root in roots.ToArray())
                foreach (GameObject go in Walk(root, includeInactive))
                    yield return go;
        }

        // ---- components and lifecycle ----

        internal static void AttachComponent(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
                behaviours.Add(mb);
            if (c is Camera cam)
                cameras.Add(cam);
            if (c is Collider2D col)
                colliders.Add(col);
        }

        internal static bool Deferring
        {
            get { return deferDepth > 0 || openPrefabs.Count > 0; }
        }

        internal static void RequestAwake(Component c)
        {
            if (c.awoken || c.awakePending || !IsLiveAndActive(c.go))
                return;
            if (Deferring)
            {
                c.awakePending = true;
                pendingAwake.Add(c);
            }
            else
            {
                DoAwake(c);
            }
        }

        private static void DoAwake(Component c)
        {
            c.awakePending = false;
            if (c.awoken || c.destroyed || !IsLiveAndActive(c.go))
                return;
            c.awoken = true;
            if (c is MonoBehaviour mb)
                Messages.Send(mb, "Awake");
            else if (c is AudioSource source && source.playOnAwake)
                source.Play();
        }

        /// <summary>Runs the held-back Awakes in creation order, once nothing holds them back any more.</summary>
        internal static void FlushAwakes()
        {
            while (!Deferring && pendingAwake.Count > 0)
            {
                Component[] batch = pendingAwake.ToArray();
                pendingAwake.Clear();
                for (int i = 0; i < batch.Length; i++)
                {
                    if (Deferring)
                    {
                        for (int j = i; j < batch.Length; j++)
                            pendingAwake.Insert(j - i, batch[j]);
                        return;
                    }
                    DoAwake(batch[i]);
                }
            }
        }

        internal static void ActiveStateChanged(GameObject go, bool wasActive)
        {
            HierarchyChanged(go, wasActive && IsLive(go));
        }

        /// <summary>Sends Awake to what became live and active, stops coroutines of what stopped being so.</summary>
        internal static void HierarchyChanged(GameObject go, bool wasLiveAndActive)
        {
            bool now = IsLiveAndActive(go);
            if (now && !wasLiveAndActive)
            {
                foreach (GameObject g in Subtree(go, false))
                    foreach (Component c in g.components.ToArray())
                        RequestAwake(c);
            }
            else if (!now && wasLiveAndActive)
            {
                foreach (GameObject g in Subtree(go, true))
                    Scheduler.StopAllIn(g);
            }
        }

        private static bool Runnable(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabled && mb.awoken && IsLiveAndActive(mb.go);
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj)
        {
            if (obj == null || destroyQueue.Contains(obj))
                return;
            destroyQueue.Add(obj);
        }

        internal static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object obj in batch)
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
                return;
            if (obj is GameObject go)
            {
                List<GameObject> all = Subtree(go, true);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                            Messages.Send(mb, "OnDestroy");
                if (go.destroyed)
                    return;
                if (go.transform.parentTransform != null)
                    go.transform.parentTransform.children.Remove(go.transform);
                else
                    RemoveRoot(go);
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                        c.destroyed = true;
                    Scheduler.StopAllIn(g);
                    openPrefabs.Remove(g);
                }
            }
            else if (obj is Component component)
            {
                if (component is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + component.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
                var mb = component as MonoBehaviour;
                if (mb != null && mb.awoken)
                    Messages.Send(mb, "OnDestroy");
                component.destroyed = true;
                component.go.components.Remove(component);
                if (mb != null)
                    Scheduler.StopAll(mb);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // ---- scenes ----

        internal static void CheckScene(string name)
        {
            if (name == null || !scenes.ContainsKey(name))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been registered with Engine.RegisterScene.");
        }

        internal static void LoadScene(string name)
        {
            CheckScene(name);
            if (inFrame)
                pendingSceneLoad = name;
            else
                LoadSceneNow(name);
        }

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            CheckScene(name);
            var op = new AsyncOperation { sceneName = name };
            sceneOperations.Add(op);
            return op;
        }

        /// <summary>Destroys the live objects (not DontDestroyOnLoad ones), builds the scene, fills its references, then sends Awake.</summary>
        internal static void LoadSceneNow(string name)
        {
            CheckScene(name);
            FlushDestroys();
            foreach (GameObject root in roots.ToArray())
                if (!root.dontDestroyOnLoad)
                    DestroyNow(root);
            currentScene = name;
            deferDepth++;
            try
            {
                scenes[name]();
                FinishOpenPrefabs();
                var sceneRoots = roots.FindAll(r => !r.dontDestroyOnLoad);
                Cloning.FillReferences(sceneRoots, false);
            }
            finally
            {
                deferDepth--;
            }
            FlushAwakes();
            FlushDestroys();
        }

        /// <summary>Fills the templates still open (FinishPrefab not called) and releases the Awakes they held back.</summary>
        internal static void FinishOpenPrefabs()
        {
            foreach (GameObject prefab in new List<GameObject>(openPrefabs))
                Cloning.FillReferences(new List<GameObject> { prefab }, true);
            openPrefabs.Clear();
        }

        private static void AdvanceSceneLoads()
        {
            foreach (AsyncOperation op in sceneOperations.ToArray())
            {
                // Progress rises in fixed steps of 0.3 per frame, clamped to 0.9 (0.3, then 0.6,
                // then 0.9, since anything above 0.89 snaps to 0.9). Unity's progress follows the
                // actual loading work. Once at 0.9 with activation allowed, the scene is built at
                // once and jumps to 1.
                if (op.progress < 0.9f)
                    op.progress = op.progress + 0.3f > 0.89f ? 0.9f : op.progress + 0.3f;
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    sceneOperations.Remove(op);
                    LoadSceneNow(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingSceneLoad != null)
            {
                string name = pendingSceneLoad;
                pendingSceneLoad = null;
                LoadSceneNow(name);
            }
        }

        // ---- frames ----

        internal static void RunFrame()
        {
            if (inFrame)
                throw new InvalidOperationException("Engine.Frame() cannot be called from inside a frame.");
            inFrame = true;
            try
            {
                Time.frameNumber++;
                // Game time is the frame count times deltaTime, so frame 3 at a deltaTime of 0.02
                // reads 0.06. Unity instead accumulates the measured duration of each frame.
                Time.timeValue = Time.frameNumber * (double)Time.deltaTime;
                Input.BeginFrame();
                behaviours.RemoveAll(b => b.destroyed);
                cameras.RemoveAll(c => c.destroyed);
                colliders.RemoveAll(c => c.destroyed);
                FinishOpenPrefabs();
                FlushAwakes();

                SendMouseEvents();
                // Start, Update and LateUpdate go to behaviours in the order they were attached
                // rather than by Unity's script execution order. No FixedUpdate is sent here,
                // unlike Unity's loop.
                MonoBehaviour[] snapshot = behaviours.ToArray();
                foreach (MonoBehaviour mb in snapshot)
                {
                    if (Runnable(mb) && !mb.started)
                    {
                        mb.started = true;
                        Messages.Send(mb, "Start");
                    }
                }
                foreach (MonoBehaviour mb in snapshot)
                    if (mb.started && Runnable(mb))
                        Messages.Send(mb, "Update");
                Scheduler.RunFrame();
                foreach (MonoBehaviour mb in snapshot)
                    if (mb.started && Runnable(mb))
                        Messages.Send(mb, "LateUpdate");
                // Every runnable layout group is laid out once per frame after LateUpdate, whether
                // or not anything changed. Unity rebuilds only layouts marked dirty.
                foreach (MonoBehaviour mb in snapshot)
                    if (mb is UI.LayoutGroup group && Runnable(group))
                        group.RunLayout();
                Engine.GuiLabels.Clear();
                // OnGUI is sent once per frame here, while Unity sends it at least for layout and
                // repaint and again for each input event. GuiLabels is cleared just before, so it
                // holds only this frame's labels.
                foreach (MonoBehaviour mb in snapshot)
                    if (mb.started && Runnable(mb))
                        Messages.Send(mb, "OnGUI");

                AdvanceSceneLoads();
                FlushDestroys();
                Screen.ApplyPending();
            }
            finally
            {
                Input.EndFrame();
                inFrame = false;
            }
        }

        private static void SendMouseEvents()
        {
            GameObject hit = null;
            Camera cam = Camera.main;
            if (cam != null)
            {
                Vector2 world = cam.ScreenToWorldPoint(Input.mousePosition);
                // Among colliders under the pointer, the one whose object has the highest
                // instanceId wins. Unity picks the object hit by its camera raycast instead.
                foreach (Collider2D col in colliders)
                    if (!col.destroyed && col.enabled && IsLiveAndActive(col.go) && col.OverlapPoint(world))
                        if (hit == null || col.go.instanceId > hit.instanceId)
                            hit = col.go;
            }
            if (Input.GetMouseButtonDown(0))
            {
                mouseDownTarget = hit;
                SendToObject(hit, "OnMouseDown");
            }
            else if (Input.GetMouseButtonUp(0))
            {
                SendToObject(mouseDownTarget, "OnMouseUp");
                if (hit != null && hit == mouseDownTarget)
                    SendToObject(hit, "OnMouseUpAsButton");
                mouseDownTarget = null;
            }
            else if (Input.GetMouseButton(0))
            {
                SendToObject(mouseDownTarget, "OnMouseDrag");
            }

            if (hit != null && hit == hoverTarget)
            {
                SendToObject(hit, "OnMouseOver");
            }
            else
            {
                SendToObject(hoverTarget, "OnMouseExit");
                SendToObject(hit, "OnMouseEnter");
                SendToObject(hit, "OnMouseOver");
            }
            hoverTarget = hit;
        }

        /// <summary>Like Unity's SendMessage: every behaviour of an active live object, enabled or not.</summary>
        private static void SendToObject(GameObject go, string message)
        {
            if (go == null || !IsLiveAndActive(go))
                return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken)
                    Messages.Send(mb, message);
        }

        internal static void Reset()
        {
            if (inFrame)
                throw new InvalidOperationException("Engine.Reset() cannot be called from inside a frame.");
            destroyQueue.Clear();
            foreach (GameObject root in roots.ToArray())
                DestroyNow(root);
            roots.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            cameras.RemoveAll(c => c.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            openPrefabs.Clear();
            pendingAwake.Clear();
            destroyQueue.Clear();
            sceneOperations.Clear();
            deferDepth = 0;
            pendingSceneLoad = null;
            currentScene = null;
            mouseDownTarget = null;
            hoverTarget = null;
            Scheduler.Clear();
            Time.frameNumber = 0;
            Time.timeValue = 0;
            Input.Reset();
            Screen.Reset();
            PlayerPrefs.Invalidate();
        }
    }
}
