/*
 * Start screen whose play button asks the model to start the video and, after a short delay, swaps
 * the button for a waiting label.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.utils;

namespace Assets.game.views.startVideo {
    public class StartVideoView : LegacyUIAnimatedView<IStartVideoViewModel> {
        [Space]
        public Button m_playButton;
        public GameObject waitForVideoLabel;

        protected override void Awake() {
            waitForVideoLabel.SetActive(false);
            m_playButton.onClick.AddListener(OnClickPlay);
        }
        
        private void OnClickPlay() {
            CodeWriter.Async.Future.Delayed(0.1f).Then( () => {
                m_playButton.gameObject.SetActive(false);
                waitForVideoLabel.SetActive(true);
            });
            // The model is told to start right away; the button swap runs 0.1 s later.
            model.StartPlayVideo();
        }
    }
}
