/*
 * Fills a progress slider from 0 to 100 over m_duration seconds of unscaled time, counted from
 * model activation, along a sine ease-out curve.
 */
using CodeWriter.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.preloader
{
  public sealed class PreloaderView : LegacyUIAnimatedView<IPreloaderViewModel>
    {
        public Slider m_progress;
        private float m_startTime;
        private float m_duration = 15;
        public float m_progressSpeed = 200;

        protected override void Activate()
        {
            base.Activate();
            m_startTime = Time.unscaledTime;
        }

        void Update()
        {
            if (model == null) //ignore update
                return;
                
            // The ratio is clamped, so after 15 s the slider stays at 100; at 7.5 s the easing
            // input is 0.5.
            m_progress.value = EasingsUtils.Lerp(0, 100, Mathf.Clamp01((Time.unscaledTime - m_startTime) / m_duration), Easings.SineEaseOut);
    }
  }
}
