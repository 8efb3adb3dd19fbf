/*
 * Plays a one-shot show, hold and hide animation on a CanvasGroup's RectTransform. Alpha, anchored
 * position and scale tween from their start to middle values, hold, then tween from middle to end
 * values, with optional started and completed events. Positions are offsets added to the anchored
 * position captured in Awake, and scales multiply the captured local scale. The sequence is built
 * once in Awake and reused by Play, so field changes made later do not affect it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CodeWriter.Tweening;

namespace Assets.common.ui
{
    public class PerfectAnimator : MonoBehaviour
    {
        public CanvasGroup m_group;
        [HeaderAttribute("Alpha")]
        public float m_startAlpha = 0.0f;
        public float m_endAlpha = 0.0f;

        [HeaderAttribute("Duration")]
        public float m_inDuration = 1.0f;
        public float m_duration = 1.0f;
        public float m_outDuration = 1.0f;
        public float m_middleAlpha = 1.0f;

        [HeaderAttribute("Scale")]
        public Vector3 m_startScale = Vector3.one;
        public Vector3 m_middleScale = Vector3.one;
        public Vector3 m_endScale = Vector3.one;

        [HeaderAttribute("Position (offset)")]
        public Vector2 m_startPosition = Vector2.zero;
        public Vector2 m_middlePosition = Vector2.zero;
        public Vector2 m_endPosition = Vector2.zero;

        public EasingType m_inEasing;
        public EasingType m_outEasing;

        public UnityEvent m_onStarted;
        public UnityEvent m_onCompleted;

        private TweenSequence m_tween;
        private Vector2 m_initialPosition;
        private Vector3 m_initialScale;

        void Awake()
        {
            var rectTr = (RectTransform)m_group.transform;
            m_initialPosition = rectTr.anchoredPosition;
            m_initialScale = rectTr.localScale;

            InitializeTween();
        }

        /// <summary>
        /// A phase whose duration is exactly 0 is left out rather than snapped. With m_inDuration
        /// 0, for example, the group keeps its current alpha, position and scale until the hold
        /// ends, and the out phase then starts from the middle values.
        /// </summary>
        void InitializeTween()
        {
            var rectTr = (RectTransform)m_group.transform;

            m_tween = Tween.sequence();

            if (m_onStarted != null)
                m_tween.Add(Tween.invoke(() => { m_onStarted.Invoke(); }));

            if (m_inDuration != 0.0f)
            {
                var easing = m_inEasing.GetEase();
                // Alpha, position and scale run side by side with the same duration and easing.
                // For example, captured position (10, 0) with m_startPosition (0, -50) starts at
                // (10, -50), and captured scale (2, 2, 1) with m_startScale (0.5, 0.5, 1) starts
                // at (1, 1, 1).
                var parallelTween = Tween.parallel(
                    Tween.fromTo(m_startAlpha, m_middleAlpha, m_inDuration, easing, SetAlpha),
                    Tween.moveRectFromTo(rectTr, m_initialPosition + m_startPosition, m_initialPosition + m_middlePosition, m_inDuration, easing),
                    Tween.scaleFromTo(rectTr, Vector3.Scale(m_initialScale, m_startScale), Vector3.Scale(m_initialScale, m_middleScale), m_inDuration, easing)
                );
                m_tween.Add(parallelTween);
            }

            if (m_duration != 0.0f)
            {
                // Holds the middle values for m_duration seconds.
                var delayTween = Tween.delay(m_duration);
                m_tween.Add(delayTween);
            }

            if (m_outDuration != 0.0f)
            {
                var easing = m_outEasing.GetEase();
                var parallelTween = Tween.parallel(
                    Tween.fromTo(m_middleAlpha, m_endAlpha, m_outDuration, easing, SetAlpha),
                    Tween.moveRectFromTo(rectTr, m_initialPosition + m_middlePosition, m_initialPosition + m_endPosition, m_outDuration, easing),
                    Tween.scaleFromTo(rectTr, Vector3.Scale(m_initialScale, m_middleScale), Vector3.Scale(m_initialScale, m_endScale), m_outDuration, easing)
                );
                m_tween.Add(parallelTween);
            }

            if (m_onCompleted != null)
                m_tween.Add(Tween.invoke(() => { m_onCompleted.Invoke(); }));
        }

        [ContextMenu("Play")]
        public void Play()
        {
            // Replaying cancels the running sequence and starts the same one again; the null
            // branch builds the sequence when it does not exist yet.
            if (m_tween != null)
                m_tween.Cancel();
            else
                InitializeTween();
            gameObject.StartTween(m_tween);
        }

        void SetAlpha(float a)
        {
            m_group.alpha = a;
        }
    }
}
