// Stands in for TextMesh Pro's text components: text and colour state, nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
