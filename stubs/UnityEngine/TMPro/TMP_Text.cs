// Stands in for TextMesh Pro's text components: text and colour state, nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
        public float fontSize { get; set; } = 36;
        public bool enableAutoSizing { get; set; }
        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
