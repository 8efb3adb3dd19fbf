/*
 * Animates a flip counter label. From the second flip on, a localized count grows in; counts of
 * three or more use a quick swell-and-swap transition, a success flashes, tints and then fades,
 * and a fail or perfect flip simply fades out. Every animation goes through DoTween, which cancels
 * the running tween first, so only one tween ever drives the group. Empty resets scale, alpha,
 * text and colour. It runs on enable and when a hiding tween ends. Awake must capture the text
 * colour before Empty can restore it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CodeWriter.Tweening;
using CodeWriter.Localization;

namespace Assets.game.views.game
{
    public sealed class FlipCounterAnimator : MonoBehaviour
    {
        public CanvasGroup m_group;
        public TMP_Text m_text;

        public string m_localizationKey = "FLIP_COUNT";

        [Header("Show/Hide")]
        public float m_showDuration = 0.1f;
        public float m_hideDuration = 0.2f;

        /// <summary>
        /// Indexed by count - 1 and clamped, so any count past the array's end reuses the last
        /// entry. m_alphas below works the same way.
        /// </summary>
        [Header("Scales")]
        public Vector3[] m_scales = new Vector3[]
        {
            new Vector3(1.0f, 1.0f, 1.0f),
            new Vector3(1.1f, 1.1f, 1.0f),
            new Vector3(1.2f, 1.2f, 1.0f)
        };

        [Header("Alpha")]
        public float[] m_alphas = new float[]
        {
            0.2f,
            0.5f,
            0.8f
        };

        /// <summary>
        /// m_transitionScale multiplies the target scale component-wise for the overshoot while the
        /// number is swapped.
        /// </summary>
        [Header("Transition")]
        public Vector3 m_transitionScale = new Vector3(1.3f, 1.3f, 1.0f);
        public float m_transitionDuration = 0.05f;
        public float m_transitionAlpha = 0.1f;

        [Header("Success")]
        public Vector3 m_successScale = new Vector3(1.5f, 1.5f, 1.0f);
        public float m_successAlpha = 1.0f;
        public float m_successDelay = 0.5f;
        public Color m_successColor = Color.yellow;

        /// <summary>
        /// Captured in Awake so Empty can undo the success colour.
        /// </summary>
        Color m_initialColor;

        /// <summary>
        /// Starts as an idle tween so the first DoTween has something to cancel.
        /// </summary>
        TweenBase m_tween = Tween.idle();

        void Awake()
        {
            m_initialColor = m_text.color;
        }

        void OnEnable()
        {
            Empty();
        }

        public void OnFlip(int count)
        {
            // A single flip shows nothing, so the label first appears at two flips.
            if (count == 1)
            {
                return;
            }

            var text = Localization.Localize(m_localizationKey, "num", count);
            // Example: count 5 clamps index 4 to 2, giving scale (1.2, 1.2, 1) and alpha 0.8.
            var scale = m_scales[Mathf.Clamp(count - 1, 0, m_scales.Length - 1)];
            var alpha = m_alphas[Mathf.Clamp(count - 1, 0, m_alphas.Length - 1)];

            // At two flips the text is set at once, and the group grows from whatever scale and
            // alpha it currently has.
            if (count == 2)
            {
                m_text.text = text;

                var tween = Tween.parallel(
                    Tween.scaleTo(m_group.transform, scale, m_showDuration),
                    Tween.fromTo(m_group.alpha, alpha, m_showDuration, null, (float v) => { m_group.alpha = v; })
                );

                DoTween(tween);
            }
            else
            {
                // Example: count 3 gives (1.2, 1.2, 1) scaled by (1.3, 1.3, 1), which is (1.56,
                // 1.56, 1).
                var newScale = Vector3.Scale(scale, m_transitionScale);

                // The text swap sits between the two phases, so the old number stays visible while
                // the label swells and dims to m_transitionAlpha. The new number then settles to
                // the target scale and alpha.
                var tween = Tween.sequence(
                    Tween.parallel(
                        Tween.scaleTo(m_group.transform, newScale, m_transitionDuration),
                        Tween.fromTo(m_group.alpha, m_transitionAlpha, m_transitionDuration, null, (float v) => { m_group.alpha = v; })
                    ),
                    Tween.invoke(() => { m_text.text = text; }),
                    Tween.parallel(
                        Tween.scaleTo(m_group.transform, scale, m_transitionDuration),
                        Tween.fromTo(m_transitionAlpha, alpha, m_transitionDuration, null, (float v) => { m_group.alpha = v; })
                    )
                );

                DoTween(tween);
            }
        }

        public void OnFailFlip()
        {
            DoEmptyTween();
        }

        public void OnSuccessFlip()
        {
            // The success scale multiplies the current scale, so a label at 1.2 grows to 1.8.
            var newScale = Vector3.Scale(m_group.transform.localScale, m_successScale);

            var tween = Tween.sequence(
                Tween.parallel(
                    Tween.scaleTo(m_group.transform, newScale, m_showDuration),
                    Tween.fromTo(m_group.alpha, m_successAlpha, m_showDuration, null, (float v) => { m_group.alpha = v; }),
                    Tween.fromTo(m_text.color, m_successColor, m_showDuration, null, (Color v) => { m_text.color = v; })
                ),
                Tween.delay(m_successDelay),
                Tween.fromTo(m_successAlpha, 0.0f, m_hideDuration, null, (float v) => { m_group.alpha = v; })
            );

            // Empty is hooked to both the complete and the cancel path, so the yellow tint and the
            // enlarged scale are undone even when a later DoTween interrupts this tween.
            tween.externComplete = Empty;
            tween.externCancel = Empty;

            DoTween(tween);
        }

        public void OnPerfectFlip()
        {
            DoEmptyTween();
        }

        private void DoEmptyTween()
        {
            // Fades from the current alpha rather than a fixed value, so an interrupted show still
            // hides smoothly.
            var tween = Tween.fromTo(m_group.alpha, 0.0f, m_hideDuration, null, (float v) => { m_group.alpha = v; });
            tween.externComplete = Empty;
            tween.externCancel = Empty;

            DoTween(tween);
        }

        private void Empty()
        {
            m_group.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);
            m_group.alpha = 0.0f;
            m_text.text = string.Empty;
            m_text.color = m_initialColor;
        }

        private void DoTween(TweenBase tween)
        {
            // The previous tween is cancelled before it is replaced, so two tweens never write
            // scale or alpha at the same time.
            m_tween.Cancel();
            m_tween = tween;
            gameObject.StartTween(m_tween);
        }
    }
}
