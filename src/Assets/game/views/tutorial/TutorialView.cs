/*
 * Tutorial panel whose next button, wired once in Awake, forwards each click to the model's
 * OnNextClick.
 */
using UnityEngine.UI;

namespace Assets.game.views.tutorial {

    public sealed class TutorialView : LegacyUIAnimatedView<ITutorialViewModel> {

        public Button m_nextButton;

        protected override void Awake() {
            base.Awake();
            m_nextButton.onClick.AddListener(OnNextClick);
        }

        private void OnNextClick() {
            model.OnNextClick();
        }
    }

}
