/*
 * Shows progress toward the next award as a masked bar, with locked and unlocked roots chosen by
 * whether progress is full. A progress change emits one droplet particle; when it is destroyed,
 * AnimateProgress tweens the mask from the last shown value to the new one, and RefreshProgressBar
 * snaps text, mask and roots on completion. The first value after activation, and values under
 * 0.01, skip the droplet and animate at once.
 */
using Assets.utils;
using CodeWriter.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.roulette {
    public class RouletteSkinnerBoxView : LegacyUIView<IRouletteSkinnerBoxViewModel> {
        public GameObject m_root;
        public GameObject m_lockedRoot;
        public GameObject m_unlockedRoot;

        [Header("Progress Bar")]
        public TMP_Text m_progress;
        public RectTransform m_backgroundRect;
        public RectTransform m_maskRect;
        public ParticleSystem m_dropletParticles;
        public Transform m_dropletStartPoint;

        [Header("Progress Tween")]
        public EasingType m_progressAnimationType = EasingType.OutBackSafe;
        public float m_progressAnimationTime;

        [Header("Buttons")]
        public Button m_infoButton;
        public Button m_openChestButton;

        /// <summary>
        /// Last value applied to the mask; it is null until the first animation after activation.
        /// </summary>
        float? m_oldProgress;
        TweenBase m_tween;

        protected override void Awake() {
            base.Awake();

            m_infoButton.onClick.AddListener(() => model.OnInfoClick());
            m_openChestButton.onClick.AddListener(() => model.OnOpenChest());

            // AnimateProgress runs whenever a droplet particle is destroyed, so a change routed
            // through SimulateDroplet animates only then.
            m_dropletParticles.GetComponent<MoveParticlesToTarget>().onParticleDestroyed.AddListener(AnimateProgress);
        }

        protected override void Deactivate() {
            base.Deactivate();
            m_oldProgress = null;
            m_tween.Cancel();
        }

        /// <summary>
        /// Last value Render acted on, so unchanged progress does nothing. It survives Deactivate,
        /// unlike m_oldProgress.
        /// </summary>
        float? m_prevProgress;

        protected override void Render() {
            base.Render();
            
            m_root.SetActive(model.hasNextAward.value);

            float progress = model.progress.value;

            if (!m_prevProgress.HasValue || m_prevProgress != progress) {
                m_prevProgress = progress;
                if (progress < 0.01f || !m_oldProgress.HasValue)
                    AnimateProgress();
                else {
                    SimulateDroplet(1, m_dropletStartPoint.position);
                }
            }

        }

        public void AnimateProgress() {
            m_progress.text = model.progressTitle.value;

            if (m_tween != null)
                m_tween.Cancel();

            var current = model.progress.value;

            // Only increases are tweened; equal or lower values, and the first call, set the mask
            // in one step. During a tween SetMask keeps m_oldProgress at the latest value, so an
            // interrupting call starts from there.
            if (m_oldProgress.HasValue && current > m_oldProgress.Value) {
                m_tween = Tween.fromTo(m_oldProgress.Value, current, m_progressAnimationTime, m_progressAnimationType.GetEase(), SetMask);
            } else {
                m_tween = Tween.invoke(() => SetMask(current));
            }

            m_tween.externComplete += RefreshProgressBar;
            gameObject.StartTween(m_tween);

            m_oldProgress = current;
        }

        private void SimulateDroplet(int count, Vector3 position) {
            // Keeps the emitter's z so that only x and y move.
            position.z = m_dropletParticles.transform.position.z;
            m_dropletParticles.transform.position = position;
            m_dropletParticles.Emit(count);
        }

        private void SetMask( float p ) {
            m_oldProgress = p;
            var size = m_maskRect.sizeDelta;
            // Mask width is the background width times progress: 0.5 on a 400-wide background
            // gives 200.
            size.x = m_backgroundRect.sizeDelta.x * p;
            m_maskRect.sizeDelta = size;
        }

        private void RefreshProgressBar() {
            m_progress.text = model.progressTitle.value;

            // Anything above 0.99 counts as full.
            var full = model.progress.value > 0.99f;
            m_lockedRoot.SetActive(!full);
            m_unlockedRoot.SetActive(full);
            SetMask(model.progress.value);
        }
    }
}
