/*
 * A completion callback, and a second interface without members.
 */
namespace Assets.game.views.tutorialMask {
    public interface ITutorialMaskViewModel {
        void OnCompleted();
    }

    public interface ITutorialMaskCollectionViewModel {
    }
}
