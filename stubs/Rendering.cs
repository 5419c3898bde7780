// Stand-in for Unity's 2D rendering types (Texture, Texture2D, Sprite, Material, Renderer,
// SpriteRenderer, MeshRenderer, TextMesh) and the immediate-mode GUI.Label: state holders with sizes
// and bounds, and no pixels drawn (Unity cannot run here).
using System;

namespace UnityEngine
{
    public abstract class Texture : Object
    {
        public abstract int width { get; }
        public abstract int height { get; }
    }

    public sealed class Texture2D : Texture
    {
        private readonly int w;
        private readonly int h;
        private Color32[] pixels;

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
            pixels = new Color32[width * height];
        }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != pixels.Length)
                throw new ArgumentException("Array size must be at least width*height");
            pixels = (Color32[])colors.Clone();
        }

        /// <summary>
        /// Does nothing in this stub, while Unity's Apply uploads the changed pixels to the
        /// graphics card; here SetPixels32 alone decides what GetPixels32 returns.
        /// </summary>
        public void Apply()
        {
        }
    }

    public sealed class Sprite : Object
    {
        private Rect spriteRect;
        private Vector2 spritePivot;
        private float ppu;

        private Sprite()
        {
        }

        public Rect rect { get { return spriteRect; } }
        public float pixelsPerUnit { get { return ppu; } }

        /// <summary>Local bounds: the rect in world units around the pivot.</summary>
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(spriteRect.width / ppu, spriteRect.height / ppu, 0f);
                var center = new Vector3((0.5f - spritePivot.x) * size.x, (0.5f - spritePivot.y) * size.y, 0f);
                return new Bounds(center, size);
            }
        }

        /// <summary>pivot is normalised (0.5, 0.5 = centre); 100 pixels per unit.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { spriteRect = rect, spritePivot = pivot, ppu = 100f, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Material : Object
    {
        internal Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        [SerializeField]
        private string m_SortingLayerName = "Default";
        [SerializeField]
        private int m_SortingOrder;

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        /// <summary>
        /// Gives a zero-sized box at the transform's position, which MeshRenderer inherits
        /// unchanged. In Unity, a MeshRenderer's bounds enclose its mesh.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>The sprite's bounds placed by the transform's position and scale.</summary>
        public override Bounds bounds
        {
            get
            {
                if (m_Sprite == null)
                    return base.bounds;
                Bounds local = m_Sprite.bounds;
                Vector3 scale = transform.LossyScale;
                Vector3 size = local.size;
                // The size is scaled but never rotated, unlike Unity, whose bounds widen to
                // enclose a rotated sprite.
                return new Bounds(transform.TransformPoint(local.center),
                                  new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)));
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        [SerializeField]
        private string m_Text = "";

        /// <summary>A native string: null reads back as empty, as in Unity.</summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public enum TextAnchor
    {
        UpperCenter = 1
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public sealed class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>Records the text in Engine.GuiLabels for this frame.</summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            // The rect and style are ignored and only the text is recorded, unlike Unity, which
            // draws the label in that rect.
            Engine.GuiLabels.Add(text);
        }
    }
}
