// Stand-in for Unity's GameObject: a named node with an active flag, a RectTransform and components,
// component lookup and GameObject.Find (Unity cannot run here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isTemplate;
        internal bool dontDestroyOnLoad;
        private readonly RectTransform rectTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Each GameObject here gets a RectTransform as its transform; in Unity a new
            // GameObject gets a plain Transform, and a RectTransform only where one is added, as
            // on UI objects.
            rectTransform = new RectTransform();
            Runtime.AttachComponent(this, rectTransform);
            Runtime.AddRoot(this);
        }

        public Transform transform { get { return rectTransform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = rectTransform; t != null; t = t.parentTransform)
                    if (!t.gameObject.activeSelfValue)
                        return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue)
                return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            Runtime.ActiveStateChanged(this, wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (required.m_Type0 != null && GetComponent(required.m_Type0) == null)
                    AddComponent(required.m_Type0);
            var component = (Component)Activator.CreateInstance(componentType, true);
            Runtime.AttachComponent(this, component);
            Runtime.RequestAwake(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t)
                    return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c))
                    return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject go in Runtime.Subtree(this, includeInactive))
                foreach (Component c in go.components)
                    if (c is T t)
                        return t;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            foreach (GameObject go in Runtime.Subtree(this, includeInactive))
                foreach (Component c in go.components)
                    if (c is T t)
                        found.Add(t);
            return found.ToArray();
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            var found = new List<Component>();
            foreach (GameObject go in Runtime.Subtree(this, false))
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c))
                        found.Add(c);
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            for (Transform t = rectTransform; t != null; t = t.parentTransform)
                foreach (Component c in t.gameObject.components)
                    if (c is T found)
                        return found;
            return default(T);
        }

        /// <summary>
        /// The first active live GameObject with that name. A name with '/' is a path: "a/b" is a "b"
        /// whose parent is an "a"; a leading '/' asks for the first segment to be a root.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] segments = name.Trim('/').Split('/');
            bool fromRoot = name.StartsWith("/");
            foreach (GameObject go in Runtime.LiveObjects(false))
            {
                Transform t = go.transform;
                int i = segments.Length - 1;
                while (i >= 0 && t != null && t.gameObject.name == segments[i])
                {
                    t = t.parentTransform;
                    i--;
                }
                if (i < 0 && (!fromRoot || t == null))
                    return go;
            }
            return null;
        }
    }
}
