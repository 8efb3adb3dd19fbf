/*
 * Declares a single next-click callback and no data.
 */
namespace Assets.game.views.tutorial {
    public interface ITutorialViewModel {
        void OnNextClick();
    }
}
