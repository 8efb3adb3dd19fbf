/*
 * Tutorial mask that, while shown, lets the player press a proxy button and then passes that press
 * on to a target button. Activate creates a completer, and ShowAndHideAfterComplete waits on its
 * future between Show and Hide. A click on the proxy button completes it as a success, and
 * Deactivate completes it as a cancel.
 */
using CodeWriter.Async;
using UnityEngine.UI;

namespace Assets.game.views.tutorialMask {

    public sealed class TutorialMaskView : LegacyUIAnimatedView<ITutorialMaskViewModel> {

        public Button _button;

        private Completer m_completer;

        /// <summary>
        /// True before the first Activate and again once the current completion has run.
        /// </summary>
        public bool completed {
            get { return m_completer == null; }
        }

        private Button m_listenerButton;

        protected override void Activate() {
            base.Activate();
            m_completer = new Completer();
        }

        protected override void Deactivate() {
            base.Deactivate();
            CompleteCancel();
        }

        public void SetTargetBtn(Button btn) {
            m_listenerButton = btn;
            _button.onClick.AddListener(CompleteSuccess);
            _button.interactable = true;
        }

        private void CompleteSuccess() {
            Complete(true);
        }

        private void CompleteCancel() {
            Complete(false);
        }

        /// <summary>
        /// The completer and target are cleared before the completer completes, so a second call,
        /// such as Deactivate after a click, neither clicks the target nor completes again;
        /// OnCompleted runs only on success.
        /// </summary>
        private void Complete(bool completed) {
            _button.onClick.RemoveListener(CompleteSuccess);
            _button.interactable = false;
            if (completed && m_listenerButton != null) {
                m_listenerButton.onClick.Invoke();
            }
            m_listenerButton = null;
            var completer = m_completer;
            m_completer = null;
            if (completer != null) {
                if (completed) {
                    model.OnCompleted();
                }
                completer.Complete();
            }
        }

        public Future ShowAndHideAfterComplete() {
            return Future.Value().Then(() => Show()).Then(() => m_completer.future).Then(() => Hide());
        }
    }

}
