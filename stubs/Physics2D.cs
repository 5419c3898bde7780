// Stand-in for Unity's 2D colliders (Collider2D, BoxCollider2D, PolygonCollider2D): shapes placed by
// their transform's position and scale that answer OverlapPoint and bounds; the engine also uses them
// to send OnMouse* messages (Unity cannot run here).
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField]
        private Vector2 m_Offset = Vector2.zero;

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        /// <summary>The shape's outline in local space (offset included).</summary>
        internal abstract Vector2[] LocalOutline();

        /// <summary>Whether the point (local space) is inside the shape.</summary>
        internal abstract bool ContainsLocal(Vector2 local);

        public Bounds bounds
        {
            get
            {
                Vector2[] outline = LocalOutline();
                if (outline.Length == 0)
                    return new Bounds(transform.position, Vector3.zero);
                Vector3 first = transform.TransformPoint(outline[0]);
                Vector3 min = first;
                Vector3 max = first;
                foreach (Vector2 p in outline)
                {
                    Vector3 w = transform.TransformPoint(p);
                    min = new Vector3(System.Math.Min(min.x, w.x), System.Math.Min(min.y, w.y), first.z);
                    max = new Vector3(System.Math.Max(max.x, w.x), System.Math.Max(max.y, w.y), first.z);
                }
                var b = new Bounds();
                b.SetMinMax(min, max);
                return b;
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            if (!enabled || !gameObject.activeInHierarchy)
                return false;
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return ContainsLocal(new Vector2(local.x, local.y));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2 m_Size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Vector2[] LocalOutline()
        {
            float hx = m_Size.x / 2f;
            float hy = m_Size.y / 2f;
            Vector2 o = offset;
            return new[]
            {
                new Vector2(o.x - hx, o.y - hy), new Vector2(o.x - hx, o.y + hy),
                new Vector2(o.x + hx, o.y + hy), new Vector2(o.x + hx, o.y - hy)
            };
        }

        internal override bool ContainsLocal(Vector2 local)
        {
            Vector2 d = local - offset;
            return System.Math.Abs(d.x) <= m_Size.x / 2f && System.Math.Abs(d.y) <= m_Size.y / 2f;
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2[] m_Points =
        {
            new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f)
        };

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        internal override Vector2[] LocalOutline()
        {
            var outline = new Vector2[m_Points.Length];
            for (int i = 0; i < outline.Length; i++)
                outline[i] = new Vector2(m_Points[i].x + offset.x, m_Points[i].y + offset.y);
            return outline;
        }

        /// <summary>Even-odd ray casting.</summary>
        internal override bool ContainsLocal(Vector2 local)
        {
            Vector2[] poly = LocalOutline();
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                if ((poly[i].y > local.y) != (poly[j].y > local.y)
                    && local.x < (poly[j].x - poly[i].x) * (local.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            }
            return inside;
        }
    }
}
