// The stand-in's host interface (not a Unity type): Unity cannot run here, so a host program plays
// Unity's part through this class. It registers scene builders, builds prefab templates, runs frames,
// feeds input for one frame at a time and reads back what the screen shows.
//
// - Scenes: RegisterScene(name, builder). SceneManager.LoadScene/LoadSceneAsync run the builder; after
//   it, null serialized references of project components are filled as a scene file would hold them,
//   then Awake runs on the active components in creation order. Outside a frame LoadScene loads at once
//   (that is how the host starts the first scene); inside a frame at the end of that frame.
// - Prefabs: CreatePrefab(name) gives a template root outside the scene (no messages, not found by
//   Find/FindObjectOfType, not destroyed by loads). Children made with new GameObject(...) and then
//   transform.SetParent(template.transform) belong to it. Call FinishPrefab(template) when it is built:
//   it fills the template's null references (project components only from inside the template) and
//   releases the Awakes held back while a template was open. Templates still open when a scene builder
//   returns or a frame starts are finished then.
// - Frames: Frame() runs one frame of Time.deltaTime = 0.05 s: OnMouse* messages, Start, Update,
//   coroutines and invokes, LateUpdate, layout groups, OnGUI, scene loads, destruction.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<string> errors = new List<string>();
        private static readonly List<string> openedUrls = new List<string>();
        private static readonly List<string> guiLabels = new List<string>();

        /// <summary>Raised by Application.Quit().</summary>
        public static event Action Quit;

        public static bool QuitRequested { get; set; }

        /// <summary>Every error logged through Debug (LogError*, LogException), in order.</summary>
        public static List<string> Errors { get { return errors; } }

        /// <summary>Every URL passed to Application.OpenURL.</summary>
        public static List<string> OpenedUrls { get { return openedUrls; } }

        /// <summary>The GUI.Label texts drawn in the last frame's OnGUI pass.</summary>
        public static List<string> GuiLabels { get { return guiLabels; } }

        /// <summary>The texture last given to Cursor.SetCursor.</summary>
        public static Texture2D CursorTexture { get; internal set; }

        /// <summary>The name of the last loaded scene.</summary>
        public static string CurrentScene { get { return Runtime.currentScene; } }

        public static void RegisterScene(string name, Action build)
        {
            Runtime.scenes[name] = build;
        }

        public static void Frame()
        {
            Runtime.RunFrame();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Runtime.RunFrame();
        }

        /// <summary>Runs frames until that much game time has passed.</summary>
        public static void RunFor(float seconds)
        {
            double target = Time.timeValue + seconds;
            while (Time.timeValue < target - 1e-6)
                Runtime.RunFrame();
        }

        public static GameObject CreatePrefab(string name)
        {
            var prefab = new GameObject(name);
            Runtime.roots.Remove(prefab);
            prefab.isTemplate = true;
            Runtime.templates.Add(prefab);
            Runtime.openPrefabs.Add(prefab);
            return prefab;
        }

        public static void FinishPrefab(GameObject prefab)
        {
            Cloning.FillReferences(new List<GameObject> { prefab }, true);
            Runtime.openPrefabs.Remove(prefab);
            Runtime.FlushAwakes();
        }

        /// <summary>
        /// For tests: destroys every live object (OnDestroy is called; prefab templates stay), drops
        /// coroutines, invokes, pending loads and input, resets Time and Screen, clears Errors, OpenedUrls,
        /// GuiLabels, QuitRequested and CursorTexture, and makes PlayerPrefs reload from disk. Scene
        /// registrations stay.
        /// </summary>
        public static void Reset()
        {
            Runtime.Reset();
            errors.Clear();
            openedUrls.Clear();
            guiLabels.Clear();
            QuitRequested = false;
            CursorTexture = null;
        }

        /// <summary>
        /// Wires a call as a scene or prefab file would (a persistent call): Instantiate copies it onto
        /// the copy's target, and RemoveAllListeners keeps it.
        /// </summary>
        public static void AddPersistentListener(Events.UnityEvent unityEvent, Events.UnityAction call)
        {
            unityEvent.persistent.Add(call);
        }

        /// <summary>GetKeyDown and GetKey are true during the next frame, GetKeyUp on the frame after.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.PressKey(key);
        }

        public static void SetMousePosition(Vector3 screen)
        {
            Input.mousePositionValue = screen;
        }

        /// <summary>The touches Input reports (position and deltaPosition each) until set again; none lifts them.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.touches = touches;
        }

        /// <summary>GetMouseButtonDown is true during the next frame; GetMouseButton stays true until MouseUp.</summary>
        public static void MouseDown(int button)
        {
            Input.MouseDown(button);
        }

        /// <summary>GetMouseButtonUp is true during the next frame (the frame after, if the button went down in that one).</summary>
        public static void MouseUp(int button)
        {
            Input.MouseUp(button);
        }

        internal static void RaiseQuit()
        {
            QuitRequested = true;
            Quit?.Invoke();
        }

        /// <summary>Names from the root joined by '/'; a segment is "Name#k" (k from 1) when siblings share the name.</summary>
        public static string PathOf(GameObject go)
        {
            var segments = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parentTransform)
            {
                GameObject g = t.gameObject;
                IEnumerable<GameObject> siblings = Siblings(g);
                int same = 0;
                int index = 0;
                foreach (GameObject s in siblings)
                {
                    if (s.name != g.name)
                        continue;
                    same++;
                    if (ReferenceEquals(s, g))
                        index = same;
                }
                segments.Insert(0, same > 1 ? g.name + "#" + index : g.name);
            }
            return string.Join("/", segments);
        }

        private static IEnumerable<GameObject> Siblings(GameObject g)
        {
            Transform parent = g.transform.parentTransform;
            if (parent == null)
                return g.isTemplate ? Runtime.templates.ToArray() : Runtime.roots.ToArray();
            var list = new List<GameObject>();
            foreach (Transform child in parent.children)
                list.Add(child.gameObject);
            return list;
        }

        /// <summary>The live object at that path (see PathOf); a segment without #k is the first match.</summary>
        public static GameObject FindByPath(string path, bool includeInactive = false)
        {
            IEnumerable<GameObject> level = Runtime.roots.ToArray();
            GameObject found = null;
            foreach (string segment in path.Split('/'))
            {
                string name = segment;
                int k = 0;
                int hash = segment.LastIndexOf('#');
                if (hash > 0 && int.TryParse(segment.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out int parsed) && parsed > 0)
                {
                    name = segment.Substring(0, hash);
                    k = parsed;
                }
                found = null;
                int same = 0;
                foreach (GameObject g in level)
                {
                    if (g.name != name)
                        continue;
                    same++;
                    bool usable = includeInactive || g.activeSelf;
                    if (k > 0 ? same == k : usable)
                    {
                        found = usable ? g : null;
                        break;
                    }
                }
                if (found == null)
                    return null;
                var children = new List<GameObject>();
                foreach (Transform child in found.transform.children)
                    children.Add(child.gameObject);
                level = children;
            }
            return found;
        }

        /// <summary>
        /// What the screen shows, one line per active object that shows something, in hierarchy order:
        /// PATH: "text" (Text, TextMesh), PATH [input]: "text", PATH [button on|off], PATH [toggle on|off],
        /// PATH [slider 0.5]; then the frame's GUI labels as GUI: "text".
        /// </summary>
        public static string DescribeScreen()
        {
            var sb = new StringBuilder();
            foreach (GameObject root in Runtime.roots.ToArray())
                Describe(root, sb);
            foreach (string label in guiLabels)
                sb.Append("GUI: \"").Append(Escape(label)).Append("\"\n");
            return sb.ToString();
        }

        private static void Describe(GameObject go, StringBuilder sb)
        {
            if (!go.activeSelf)
                return;
            var canvas = go.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
                return;
            var tags = new List<string>();
            string text = null;
            foreach (Component c in go.components)
            {
                if (c is Behaviour b && !b.enabled)
                    continue;
                switch (c)
                {
                    case InputField input:
                        tags.Add("input");
                        text = input.text ?? "";
                        break;
                    case Text t when text == null && !string.IsNullOrEmpty(t.text):
                        text = t.text;
                        break;
                    case TextMesh mesh when text == null && !string.IsNullOrEmpty(mesh.text):
                        text = mesh.text;
                        break;
                    case Button button:
                        tags.Add(button.interactable ? "button on" : "button off");
                        break;
                    case Toggle toggle:
                        tags.Add(toggle.isOn ? "toggle on" : "toggle off");
                        break;
                    case Slider slider:
                        tags.Add("slider " + slider.value.ToString("0.###", CultureInfo.InvariantCulture));
                        break;
                }
            }
            if (tags.Count > 0 || text != null)
            {
                sb.Append(PathOf(go));
                foreach (string tag in tags)
                    sb.Append(" [").Append(tag).Append(']');
                if (text != null)
                    sb.Append(": \"").Append(Escape(text)).Append('"');
                sb.Append('\n');
            }
            foreach (Transform child in go.transform.children.ToArray())
                Describe(child.gameObject, sb);
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "").Replace("\n", "\\n");
        }
    }
}
