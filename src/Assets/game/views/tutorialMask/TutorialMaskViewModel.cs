/*
 * Model that passes a mask's successful completion on to the assignable onCompleted callback.
 */
using System;

namespace Assets.game.views.tutorialMask {

    public class TutorialMaskViewModel : ITutorialMaskViewModel {
        public Action onCompleted { get; set; }

        public void OnCompleted() {
            onCompleted.TryInvoke();
        }
    }

}
