/*
 * The one action the start video view calls to begin playback.
 */
namespace Assets.game.views.startVideo {
    public interface IStartVideoViewModel {
        void StartPlayVideo();
    }
}
