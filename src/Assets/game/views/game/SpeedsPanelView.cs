/*
 * SpeedsPanelView opens and closes a row of SpeedView buttons from one toggle button. Activate
 * binds each child view to the model's speed entry at the same index. Deactivate unbinds them and
 * clears the remembered open state. SetSpeedsOpened drives each child's SetOpened, rotates the
 * toggle icon and raises onSpeedsOpened. SpeedsPanel is the plain holder for the speed models and
 * the canChangeSpeed atom.
 */
using Assets.utils;
using CodeWriter.Async;
using CodeWriter.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.game.views.game
{
    public sealed class SpeedsPanelView : LegacyUIView<ISpeedsPanel>
    {
        public Button m_speedsButton;
        public SpeedView[] m_speedViews;
        public RectTransform m_speedsIcon;

        [Header("Events")]
        [SerializeField]
        private UnityBoolEvent m_onSpeedsOpened;

        /// <summary>
        /// Null means no state has been applied since activation. This lets the first
        /// SetSpeedsOpened call run even when it asks for the closed state.
        /// </summary>
        bool? m_isSpeedsOpened;

        [Header("Animation")]
        public float m_speedsAnimDuration = 0.2f;

        public float m_speedsOpenedAngle = 180f;
        public float m_speedsAnimScale = 0.7f;

        public UnityBoolEvent onSpeedsOpened
        {
            get { return m_onSpeedsOpened; }
        }

        public bool isSpeedsOpened
        {
            // An unset state reads as closed, so the first click opens the panel.
            get { return m_isSpeedsOpened ?? false; }
        }

        /// <summary>
        /// Starting from an idle tween gives the first SetSpeedsOpened call something to cancel.
        /// </summary>
        private TweenBase m_speedsIconTween = Tween.idle();

        protected override void Awake()
        {
            base.Awake();
            m_speedsButton.onClick.AddListener(OpenSpeedsClick);
        }

        protected override void Activate()
        {
            base.Activate();
            for (int i = 0; i < m_speedViews.Length; i++)
            {
                // Indexing model.speeds by the view index requires the model array to be at least
                // as long as m_speedViews, or this throws.
                m_speedViews[i].SetModel(model.speeds[i]);
            }
        }

        protected override void Deactivate()
        {
            base.Deactivate();
            for (int i = 0; i < m_speedViews.Length; i++)
            {
                m_speedViews[i].ResetModel();
            }

            // Clearing the state makes the next SetSpeedsOpened call animate and raise its event
            // even if it repeats the last value.
            m_isSpeedsOpened = null;
        }

        protected override void Render()
        {
            base.Render();
            m_speedsButton.interactable = model.canChangeSpeed.value;
        }

        public void SetSpeedsOpened(bool opened)
        {
            // A repeated request is ignored, so children, icon and listeners see only real
            // changes.
            if (m_isSpeedsOpened.HasValue && m_isSpeedsOpened.Value == opened)
            {
                return;
            }

            m_isSpeedsOpened = opened;
            foreach (var v in m_speedViews)
            {
                v.SetOpened(opened);
            }

            var targetRot = Quaternion.Euler(0, 0, m_speedsOpenedAngle);
            var defaultRot = Quaternion.Euler(0, 0, 0);
            // The previous rotation is cancelled so two rotations never fight. Example: closing
            // while the open rotation runs turns the icon back from its current angle toward 0
            // degrees.
            m_speedsIconTween.Cancel();
            m_speedsIconTween = Tween.rotateTo(m_speedsIcon, opened ? targetRot : defaultRot, m_speedsAnimDuration,
                Space.Self);
            m_speedsIcon.gameObject.StartTween(m_speedsIconTween);

            m_onSpeedsOpened.Invoke(opened);
        }

        private void OpenSpeedsClick()
        {
            // While canChangeSpeed is false, the click is ignored.
            if (model.canChangeSpeed.value)
                SetSpeedsOpened(!isSpeedsOpened);
        }
    }

    public class SpeedsPanel : ISpeedsPanel
    {
        public SpeedsPanel(
            ISpeedModel[] speeds,
            IAtom<bool> canChangeSpeed)
        {
            this.speeds = speeds;
            this.canChangeSpeed = canChangeSpeed;
        }

        public ISpeedModel[] speeds { get; private set; }

        public IAtom<bool> canChangeSpeed { get; private set; }
    }
}
