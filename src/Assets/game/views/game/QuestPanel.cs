/*
 * QuestPanelView copies a quest model's atoms into its text fields, slider and close root on each
 * Render. QuestPanel is a plain holder that exposes the five atoms given to its constructor, so
 * whoever builds it decides where those values come from.
 */
using Assets.utils;
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.game
{
    public sealed class QuestPanelView : LegacyUIView<IQuestPanel>
    {
        public GameObject m_root;
        public TMP_Text m_title;
        public TMP_Text m_text;
        public TMP_Text m_num;
        public Slider m_slider;

        protected override void Render()
        {
            base.Render();
            // The root's visibility follows canClose alone, not whether a title or text is
            // present.
            m_root.SetActive(model.canClose.value);
            m_title.text = model.title.value;
            m_text.text = model.text.value;
            m_num.text = model.num.value;
            // Unity's Slider clamps the assigned value to its own min and max, so the atom's
            // progress must use the same range as the slider.
            m_slider.value = model.progress.value;
        }
    }

    public class QuestPanel : IQuestPanel
    {
        public QuestPanel(
            IAtom<string> title,
            IAtom<string> text,
            IAtom<string> num,
            IAtom<float> progress,
            IAtom<bool> canClose)
        {
            this.title = title;
            this.text = text;
            this.num = num;
            this.progress = progress;
            this.canClose = canClose;
        }

        public IAtom<string> title { get; private set; }

        public IAtom<string> text { get; private set; }
        public IAtom<string> num { get; private set; }
        public IAtom<float> progress { get; private set; }

        public IAtom<bool> canClose { get; private set; }
    }
}
