/*
 * Builds the knife view model from an interactor, wrapping its knife definition, charge force and
 * knife state in computed atoms that the view can observe.
 */
using System;
using CodeWriter.Async;
using Assets.game.logic.playground.common;
using Assets.game.model.knife;
using Assets.game.views.game;

namespace Assets.game.scenes.game
{
    public class GameKnifeModel : IKnifeModel
    {
        private IGameInteractor m_interactor;

        public GameKnifeModel(IGameInteractor interactor)
        {
            m_interactor = interactor;
            // The cast yields null for interactors that are not local games, and compression then
            // stays at 0 instead of following force01.
            var localGame = interactor as ILocalGameInteractor;

            compression = Atom.Func(() => localGame != null ? localGame.force01.value : 0);
            scale = Atom.Func(() => interactor.knifeDef.scale);
            isFlying = Atom.Func(() => interactor.knifeState.value == KnifeState.Flying);
            // isFalling tracks the Fallen state, not FreeFalling.
            isFalling = Atom.Func(() => interactor.knifeState.value == KnifeState.Fallen);
        }

        public KnifeDef DEBUG_knifeDef
        {
            get { return m_interactor.knifeDef; }
        }

        public IAtom<float> compression { get; set; }
        public IAtom<float> scale { get; set; }
        public IAtom<bool> isFalling { get; set; }
        public IAtom<bool> isFlying { get; set; }
    }
}
