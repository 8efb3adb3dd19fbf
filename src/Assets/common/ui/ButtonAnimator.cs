/*
 * Gives a button press feedback by tweening its scale. Pointer down shrinks it linearly to 90% of
 * its resting scale, and pointer up springs it back with a back-ease-out. The resting scale is
 * captured on a press only when the button is not already pressed, so repeated downs do not
 * compound the shrink.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CodeWriter.Tweening;

namespace Assets.common.ui
{
    public sealed class ButtonAnimator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private const float m_pressDuration = 0.08f;
        private const float m_releaseDuration = 0.15f;
        private static readonly TweenEase m_pressEase = Easings.Linear;
        private static readonly TweenEase m_releaseEase = Easings.BackEaseOut;
        private static readonly Vector3 m_pressedScale = Vector3.one * 0.9f;

        private CodeWriter.Tweening.TweenBase m_tween = CodeWriter.Tweening.Tween.idle();
        private Vector3 m_initialScale;
        private bool m_pressed;


        public void OnPointerDown(PointerEventData eventData)
        {
            // Completing the running tween first lets an unfinished release land on the resting
            // scale before that scale is captured again.
            m_tween.Complete();
            if (!m_pressed) m_initialScale = transform.localScale;
            m_pressed = true;
            m_tween = Tween.scaleFromTo(transform, transform.localScale, Vector3.Scale(m_initialScale, m_pressedScale), m_pressDuration, m_pressEase);
            gameObject.StartTween(m_tween);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Cancelling stops the press tween where it is, so the release starts from the current
            // scale.
            m_tween.Cancel();
            m_pressed = false;
            m_tween = Tween.scaleFromTo(transform, transform.localScale, m_initialScale, m_releaseDuration, m_releaseEase);
            gameObject.StartTween(m_tween, TweenStartMode.Resume);
        }
    }
}
