/*
 * Raises OnStartPlayVideo through TryInvoke when StartVideoView's play button asks to start the
 * video.
 */
using CodeWriter.Async;
using Assets.utils;
using System;

namespace Assets.game.views.startVideo {
    public class StartVideoViewModel : IStartVideoViewModel {
        public event Action OnStartPlayVideo;
        
        public void StartPlayVideo() {
            ActionExtensions.TryInvoke(OnStartPlayVideo);
        }
    }
}
