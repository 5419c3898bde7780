// Stand-in for Unity's uGUI (UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Toggle, Slider,
// Dropdown, InputField, Scrollbar, ScrollRect, CanvasScaler, layout groups) and UnityEngine.Canvas:
// state holders that raise their events like uGUI does; nothing is drawn, and layout groups run once a
// frame after LateUpdate (Unity cannot run here).
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        [SerializeField]
        private float m_ScaleFactor = 1f;
        [SerializeField]
        private string m_SortingLayerName = "Default";

        /// <summary>Driven by a CanvasScaler on the same object, as in uGUI.</summary>
        public float scaleFactor
        {
            get
            {
                var scaler = GetComponent<UI.CanvasScaler>();
                return scaler != null ? scaler.scaleFactor : m_ScaleFactor;
            }
            set { m_ScaleFactor = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private Material m_Material;

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";
        [SerializeField]
        private int m_FontSize = 14;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>Sizes the RectTransform to the sprite's pixel size (100 pixels per unit as reference).</summary>
        public void SetNativeSize()
        {
            if (m_Sprite == null)
                return;
            float scale = 100f / m_Sprite.pixelsPerUnit;
            ((RectTransform)transform).sizeDelta = new Vector2(m_Sprite.rect.width * scale, m_Sprite.rect.height * scale);
        }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private SpriteState m_SpriteState;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public SpriteState spriteState
        {
            get { return m_SpriteState; }
            set { m_SpriteState = value; }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField]
        private bool m_IsOn;

        /// <summary>Setting a different value raises onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private bool m_WholeNumbers;
        [SerializeField]
        private float m_Value;
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
            }
        }

        /// <summary>Clamped to 0..maxValue, rounded with wholeNumbers; a change raises onValueChanged.</summary>
        public float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            // The lower bound is fixed at 0, uGUI's default minValue, because this stub has no
            // minValue property. Taking Min and Max of 0 and maxValue keeps Math.Clamp from
            // throwing when maxValue is negative; the range then runs from maxValue up to 0.
            float v = Math.Clamp(input, Math.Min(0f, m_MaxValue), Math.Max(0f, m_MaxValue));
            if (m_WholeNumbers)
                v = Mathf.Round(v);
            if (v == m_Value)
                return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable
    {
        /// <summary>Closes the option list; no list is ever open here.</summary>
        public void Hide()
        {
        }
    }

    public class InputField : Selectable
    {
        [SerializeField]
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField]
        private float m_Size = 0.2f;

        public float size
        {
            get { return m_Size; }
            set { m_Size = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField]
        private float m_VerticalNormalizedPosition;

        /// <summary>
        /// Here this is only a stored number clamped to 0..1. In uGUI the getter derives it from
        /// the content's position and the setter moves the content.
        /// </summary>
        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = Math.Clamp(value, 0f, 1f); }
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        [SerializeField]
        private float m_ScaleFactor = 1f;

        /// <summary>Also the scale factor of the Canvas on the same object.</summary>
        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = Math.Max(0.01f, value); }
        }
    }

    public class LayoutElement : MonoBehaviour
    {
        [SerializeField]
        private float m_MinHeight = -1f;
        [SerializeField]
        private float m_PreferredWidth = -1f;

        public float minHeight
        {
            get { return m_MinHeight; }
            set { m_MinHeight = value; }
        }

        public float preferredWidth
        {
            get { return m_PreferredWidth; }
            set { m_PreferredWidth = value; }
        }
    }

    /// <summary>
    /// The engine calls CalculateLayoutInputHorizontal/Vertical then SetLayoutHorizontal/Vertical on
    /// every active enabled layout group once a frame, after LateUpdate.
    /// </summary>
    public abstract class LayoutGroup : MonoBehaviour
    {
        private Vector2 totalMinSize;
        private Vector2 totalPreferredSize;
        private Vector2 totalFlexibleSize;

        protected RectTransform rectTransform { get { return (RectTransform)transform; } }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public abstract void CalculateLayoutInputVertical();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        /// <summary>Records the group's own minimum, preferred and flexible size along the axis (0 = x, 1 = y).</summary>
        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            if (axis == 0)
            {
                totalMinSize.x = totalMin;
                totalPreferredSize.x = totalPreferred;
                totalFlexibleSize.x = totalFlexible;
            }
            else
            {
                totalMinSize.y = totalMin;
                totalPreferredSize.y = totalPreferred;
                totalFlexibleSize.y = totalFlexible;
            }
        }

        /// <summary>
        /// Places the child along the axis: pos is measured from the group's left edge (x) or top edge
        /// (y) and size becomes the child's size on that axis.
        /// </summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
                return;
            Rect r = rectTransform.rect;
            Vector2 sizeDelta = rect.sizeDelta;
            Vector3 p = rect.localPosition;
            // uGUI also moves the child's anchors to the group's top-left corner before placing
            // it. Here the anchors stay at the centre, so localPosition is offset from the group's
            // rect instead. For example, with r.x = -50, pos 10, size 20 and pivot 0.5, x = -50 +
            // 10 + 10 = -30.
            if (axis == 0)
            {
                sizeDelta.x = size;
                p.x = r.x + pos + size * rect.pivot.x;
            }
            else
            {
                sizeDelta.y = size;
                p.y = r.y + r.height - pos - size * (1f - rect.pivot.y);
            }
            rect.sizeDelta = sizeDelta;
            rect.localPosition = p;
        }

        internal void RunLayout()
        {
            try
            {
                CalculateLayoutInputHorizontal();
                CalculateLayoutInputVertical();
                SetLayoutHorizontal();
                SetLayoutVertical();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    /// <summary>Cells of cellSize, left to right then top to bottom, as many columns as the width holds.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField]
        private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 m_Spacing = Vector2.zero;

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        private int Columns
        {
            // uGUI also subtracts padding and honours startCorner, constraint and childAlignment.
            // None of these exist here, so the result matches uGUI's default upper-left flexible
            // grid with zero padding. For example, width 320, cell 100 and spacing 10 give
            // floor(330 / 110) = 3 columns.
            get { return Math.Max(1, (int)Math.Floor((rectTransform.rect.width + m_Spacing.x) / (m_CellSize.x + m_Spacing.x))); }
        }

        public override void CalculateLayoutInputVertical()
        {
            // Every child counts toward the rows and gets a cell, inactive ones included. uGUI's
            // layout groups skip inactive children and children whose LayoutElement sets
            // ignoreLayout.
            int rows = (rectTransform.childCount + Columns - 1) / Columns;
            float height = rows * m_CellSize.y + Math.Max(0, rows - 1) * m_Spacing.y;
            SetLayoutInputForAxis(height, height, 0f, 1);
        }

        public override void SetLayoutHorizontal()
        {
            for (int i = 0; i < rectTransform.childCount; i++)
                SetChildAlongAxis((RectTransform)rectTransform.GetChild(i), 0, (i % Columns) * (m_CellSize.x + m_Spacing.x), m_CellSize.x);
        }

        public override void SetLayoutVertical()
        {
            for (int i = 0; i < rectTransform.childCount; i++)
                SetChildAlongAxis((RectTransform)rectTransform.GetChild(i), 1, (i / Columns) * (m_CellSize.y + m_Spacing.y), m_CellSize.y);
        }
    }
}
