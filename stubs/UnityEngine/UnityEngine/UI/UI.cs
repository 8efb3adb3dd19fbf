// Stands in for UnityEngine.UI: graphics and controls holding the state the game sets and reads; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        Material m_Material;
        static Material s_default;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material ? m_Material : (s_default ??= new Material(Shader.Find("UI/Default"))); set => m_Material = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class RectMask2D : UIBehaviour { }

    [Serializable]
    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        Graphic m_TargetGraphic;
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }
        // as wired in the editor: the Image on the same object
        public Image image => (m_TargetGraphic ? m_TargetGraphic : m_TargetGraphic = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>()) as Image;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float m_Value;
        public SliderEvent onValueChanged { get; } = new SliderEvent();
        // range 0..1
        public float value
        {
            get => m_Value;
            // Clamping is always to 0..1 here, whereas Unity's Slider clamps to its
            // minValue..maxValue and rounds when wholeNumbers is set.
            set { var v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        Vector2 m_NormalizedPosition = new Vector2(0, 1);
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();
        // no content is laid out, so only the position is kept
        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set { if (value == m_NormalizedPosition) return; m_NormalizedPosition = value; onValueChanged.Invoke(value); }
        }
        /// <summary>
        /// This stub has only a setter, while Unity's ScrollRect also lets this value be read.
        /// </summary>
        public float verticalNormalizedPosition { set => normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
    }
}
