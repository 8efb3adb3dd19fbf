/*
 * Shows the score screen after a failed run with a three-second countdown. Each render resets the
 * ads flag, shows both scores, starts the timer animation and schedules an automatic close. The
 * ads button stops the animation, marks ads as chosen, hides the screen and calls ShowAds.
 * Closing, by hand or by timer, hides the screen and calls Close only when ads were not chosen.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.ContinueAfterFail
{
    public class ContinueAfterFailView : LegacyUIAnimatedView<IContinueAfterFailModel>
    {
        [Header("Texts")]
        [SerializeField] private TMP_Text m_score;
        [SerializeField] private TMP_Text m_bestScore;

        [Header("Buttons")]
        [SerializeField] private Button m_adsButton;
        [SerializeField] private Button m_closeButton;

        [Header("TimerAniamtion")]
        [SerializeField] private Animator m_timerAnimator;


        /// <summary>
        /// Set by the ads button so that a later close, manual or timed, does not also fire Close.
        /// </summary>
        private bool adsSelected;
        private int m_renderCount;

        protected override void Awake()
        {
            base.Awake();
            m_adsButton.onClick.AddListener(OnClickAds);
            m_closeButton.onClick.AddListener(OnClickClose);
        }

        protected override void Render()
        {
            base.Render();
            adsSelected = false;
            m_score.text = model.score.value.ToString();
            if (m_bestScore)
            {
                m_bestScore.text = model.bestScore.value.ToString();
            }

            var timeAlive = 3.0f;
            // The delayed callback compares its captured number with the current counter, so only
            // the latest render's timer can auto-close; e.g. a re-render one second in makes the
            // first timer's check fail.
            var render = ++m_renderCount;

            m_timerAnimator.enabled = true;
            // A speed of 1/3 stretches the animation's playback by three to match the three-second
            // timeout.
            m_timerAnimator.speed = 1 / timeAlive;
            m_timerAnimator.SetTrigger("show");

            Future.Delayed(timeAlive).Then(() =>
            {
                if (render == m_renderCount && IsActive() && !adsSelected)
                {
                    OnClickClose();
                }
            });
        }


        private void OnClickAds()
        {
            m_timerAnimator.enabled = false;
            adsSelected = true;
            Hide();
            model.ShowAds.TryInvoke();
        }

        private void OnClickClose()
        {
            Hide();
            if (!adsSelected)
            {
                model.Close.TryInvoke();
            }
        }
    }
}
