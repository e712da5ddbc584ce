// Stand-in for Unity's UI (UnityEngine.UI) and the pointer event type (UnityEngine.EventSystems): state holders; the host taps buttons itself.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        /// <summary>Would size the rect to the sprite; sprites have no size here.</summary>
        public void SetNativeSize() { }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    /// <summary>A tap (by the host) invokes onClick when the button is active in the hierarchy and interactable.</summary>
    public class Button : Selectable
    {
        [System.Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        /// <summary>
        /// Setting value fires no change event here; Unity's Slider invokes onValueChanged when the
        /// value changes.
        /// </summary>
        [SerializeField] float m_Value;
        public float minValue { get => m_MinValue; set { m_MinValue = value; this.value = m_Value; } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
        /// <summary>Kept between minValue and maxValue, as Unity's slider does.</summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] float m_Vertical = 1f;
        public float verticalNormalizedPosition { get => m_Vertical; set => m_Vertical = value; }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
    }

    public class Outline : MonoBehaviour
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
    }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unity's PointerEventData is constructed with an EventSystem; this one needs none and carries
    /// only a position.
    /// </summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }
}
