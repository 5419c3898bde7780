// Stand-in for Unity's Transform and RectTransform: the parent/child hierarchy with sibling order,
// local position/rotation/scale and the UI rectangle. One world space for everything; translation and
// scale only (rotation is kept but not applied). Every GameObject's transform is a RectTransform
// (Unity cannot run here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        [SerializeField]
        private Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField]
        private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            // Index-based like Unity: children moved away while iterating are skipped, not an error.
            for (int i = 0; i < children.Count; i++)
                yield return children[i];
        }

        public void SetParent(Transform p)
        {
            // Unity's SetParent(Transform) also keeps the world position, so delegating with true
            // matches it.
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform && !ReferenceEquals(p, null))
                return;
            for (Transform t = p; t != null; t = t.parentTransform)
                if (t == this)
                {
                    Debug.LogError("Cannot make a GameObject a child of itself or of one of its children.");
                    return;
                }
            if (p == null && parentTransform == null)
                return;
            Vector3 world = position;
            Vector3 worldScale = LossyScale;
            bool wasActive = Runtime.IsLiveAndActive(gameObject);

            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                Runtime.RemoveRoot(gameObject);
            parentTransform = p;
            if (p != null)
                p.children.Add(this);
            else
                Runtime.AddRoot(gameObject);

            if (worldPositionStays)
            {
                m_LocalPosition = p == null ? world : p.InverseTransformPoint(world);
                Vector3 s = p == null ? Vector3.one : p.LossyScale;
                // With worldPositionStays, only position and scale are recomputed against the new
                // parent. localRotation is left as it was, whereas Unity also adjusts
                // localRotation so the world rotation stays the same.
                m_LocalScale = new Vector3(Divide(worldScale.x, s.x), Divide(worldScale.y, s.y), Divide(worldScale.z, s.z));
            }
            Runtime.HierarchyChanged(gameObject, wasActive);
        }

        public int GetSiblingIndex()
        {
            return parentTransform != null ? parentTransform.children.IndexOf(this) : Runtime.RootIndex(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                Runtime.SetRootIndex(gameObject, index);
                return;
            }
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        internal Vector3 LossyScale
        {
            // Unity exposes this as the public lossyScale. Here it is internal, so only code
            // inside this assembly can read it.
            get { return parentTransform == null ? m_LocalScale : Vector3.Scale(parentTransform.LossyScale, m_LocalScale); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = m_LocalPosition + Vector3.Scale(m_LocalScale, p);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 d = inParent - m_LocalPosition;
            return new Vector3(Divide(d.x, m_LocalScale.x), Divide(d.y, m_LocalScale.y), Divide(d.z, m_LocalScale.z));
        }

        public Vector3 TransformVector(Vector3 v)
        {
            return Vector3.Scale(LossyScale, v);
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    /// <summary>
    /// The anchors are a point at the parent's centre here, so anchoredPosition is localPosition's x/y
    /// and the rectangle's size is sizeDelta.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Rect rect
        {
            get { return new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y); }
        }

        /// <summary>Bottom-left, top-left, top-right, bottom-right, in world space.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
                m_SizeDelta.x = size;
            else
                m_SizeDelta.y = size;
        }
    }
}
