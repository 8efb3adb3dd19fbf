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
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material ? m_Material : defaultMaterial; set => m_Material = value; }
        public virtual Material materialForRendering => material;
        public Material defaultMaterial => s_default ??= new Material(Shader.Find("UI/Default"));
        static Material s_default;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        public virtual Texture mainTexture => null;
        public virtual void SetAllDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetNativeSize() { }
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }
        public override Texture mainTexture => m_Sprite ? m_Sprite.texture : null;
        public override void SetNativeSize() { if (m_Sprite && rectTransform) rectTransform.sizeDelta = m_Sprite.rect.size; }
    }

    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public override Texture mainTexture => m_Texture;
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get; set; } = 14;
    }

    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        bool m_Interactable = true;
        Graphic m_TargetGraphic;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public SpriteState spriteState { get; set; }
        // as wired in the editor: the Image on the same object
        public Graphic targetGraphic { get => m_TargetGraphic ? m_TargetGraphic : m_TargetGraphic = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>(); set => m_TargetGraphic = value; }
        public Image image { get => targetGraphic as Image; set => m_TargetGraphic = value; }
        public virtual bool IsInteractable()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<CanvasGroup>() is CanvasGroup g && !g.interactable) return false;
            return m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
        public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        float m_Value, m_MinValue, m_MaxValue = 1f;
        bool m_WholeNumbers;
        SliderEvent m_OnValueChanged = new SliderEvent();
        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, false); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, false); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, false); } }
        public float value { get => m_Value; set => Set(value, true); }
        public float normalizedValue { get => Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value); set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        public void SetValueWithoutNotify(float input) => Set(input, false);
        void Set(float input, bool notify)
        {
            var v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) m_OnValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        Vector2 m_NormalizedPosition = new Vector2(0, 1);
        ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        // content is moved as Unity would: normalized 0 = bottom/left end, 1 = top/right end
        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set
            {
                if (value == m_NormalizedPosition) return;
                m_NormalizedPosition = value;
                var view = viewport ? viewport : transform as RectTransform;
                if (content && view)
                {
                    var hidden = content.rect.size - view.rect.size;
                    var p = content.anchoredPosition;
                    if (hidden.x > 0) p.x = -hidden.x * value.x;
                    if (hidden.y > 0) p.y = hidden.y * (1 - value.y);
                    content.anchoredPosition = p;
                }
                m_OnValueChanged.Invoke(value);
            }
        }
        public float horizontalNormalizedPosition { get => m_NormalizedPosition.x; set => normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        public float verticalNormalizedPosition { get => m_NormalizedPosition.y; set => normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
        public void StopMovement() => velocity = Vector2.zero;
    }
}
