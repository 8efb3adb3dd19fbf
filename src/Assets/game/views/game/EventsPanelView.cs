/*
 * Relays flip and scoring events to the flip counter animator and to UnityEvents wired in the
 * inspector, and fills in the perfect and award labels. Perfect flips and custom texts share the
 * same label and the same m_onPerfectFlip event, so both use one presentation.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

namespace Assets.game.views.game
{
    public sealed class EventsPanelView : LegacyUIView<IEventsPanel>
    {
        public TMP_Text m_perfectText;

        public TMP_Text m_awardText;

        public FlipCounterAnimator m_flipCountAnimator;

        [Header("Events")]
        public UnityEvent m_onPerfectFlip = new UnityEvent();
        public UnityEvent m_onAward = new UnityEvent();
        public UnityEvent m_onSoClose = new UnityEvent();
        public UnityIntEvent m_onScoreStep = new UnityIntEvent();

        public void OnFlip(int count)
        {
            m_flipCountAnimator.OnFlip(count);
        }

        public void OnFailFlip()
        {
            m_flipCountAnimator.OnFailFlip();
        }

        public void OnSuccessFlip()
        {
            m_flipCountAnimator.OnSuccessFlip();
        }

        public void OnScoreStep(int index)
        {
            m_onScoreStep.Invoke(index);
        }

        public void OnSoClose()
        {
            m_onSoClose.Invoke();
        }

        public void OnPerfectFlip(int count, int combo)
        {
            // The localization key combines the flip count with a combo suffix. For example, count
            // 2 with combo 3 gives "PERFECT2_COMBO" with combo=3, while combo 1 gives plain
            // "PERFECT2".
            var key = "PERFECT" + count;
            if (combo > 1)
            {
                key += "_COMBO";
            }
            m_perfectText.text = CodeWriter.Localization.Localization.Localize(key, "combo", combo);
            m_flipCountAnimator.OnPerfectFlip();

            m_onPerfectFlip.Invoke();
        }

        /// <summary>
        /// Reuses the perfect label and event but leaves the flip counter untouched.
        /// </summary>
        public void OnCustomText(string text)
        {
            m_perfectText.text = text;
            m_onPerfectFlip.Invoke();
        }

        public void OnAward(string awardText)
        {
            m_awardText.text = awardText;
            m_onAward.Invoke();
        }
    }
}
