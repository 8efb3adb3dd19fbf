/*
 * Groups the game interactor with the background, knife and knife body views in one holder; the
 * readonly fields are set once in the constructor and the class has no logic of its own.
 */
using Assets.game.logic.playground.common;
using Assets.game.views.background;
using Assets.game.views.game;

namespace Assets.game.scenes.game
{
    public class Playground
    {
        public readonly IGameInteractor interactor;
        public readonly BackgroundView backgroundView;
        public readonly KnifeView knifeView;
        public readonly KnifeBodyView knifeBodyView;

        public Playground(
            IGameInteractor interactor,
            BackgroundView backgroundView, KnifeView knifeView, KnifeBodyView knifeBodyView)
        {
            this.interactor = interactor;
            this.backgroundView = backgroundView;
            this.knifeView = knifeView;
            this.knifeBodyView = knifeBodyView;
        }
    }
   
}
