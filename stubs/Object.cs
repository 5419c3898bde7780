// Stand-in for Unity's UnityEngine.Object (base of every engine object) and ScriptableObject: names,
// "a destroyed object equals null", Destroy, DontDestroyOnLoad, Instantiate and FindObjectOfType
// (Unity cannot run here).
using System;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;

        internal int instanceId = ++lastId;
        internal bool destroyed;
        private string objectName = "";

        public string name
        {
            get { return this is Component c && c.go != null ? c.go.name : objectName; }
            set
            {
                if (this is Component c && c.go != null)
                    c.go.name = value;
                else
                    objectName = value;
            }
        }

        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastId;
            copy.objectName = objectName + "(Clone)";
            return copy;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroys the object at the end of the current frame (children and components with a GameObject).</summary>
        public static void Destroy(Object obj)
        {
            Runtime.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            Runtime.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
                return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            return (T)Cloning.Instantiate(original);
        }

        /// <summary>The first component of type T on an active GameObject of the live objects (or the first active GameObject).</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Runtime.LiveObjects(false))
            {
                if (type.IsInstanceOfType(go))
                    return go;
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c))
                        return c;
            }
            return null;
        }
    }

    /// <summary>
    /// This class is empty; Unity's ScriptableObject also has CreateInstance for making new
    /// instances.
    /// </summary>
    public class ScriptableObject : Object
    {
    }
}
