/*
 * Supplies one shared view model with no members for the mask collection, through a static field.
 */
namespace Assets.game.views.tutorialMask {

    public class TutorialMaskCollectionViewModel : ITutorialMaskCollectionViewModel {
        public static TutorialMaskCollectionViewModel Instance = new TutorialMaskCollectionViewModel();
    }

}
