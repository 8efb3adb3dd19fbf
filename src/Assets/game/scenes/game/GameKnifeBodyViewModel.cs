/*
 * Turns the interactor's game into plain properties for the knife body view. Each getter reads the
 * game on every access, so nothing is cached and callers always see the current rotation, height
 * and state.
 */
using Assets.game.views.game;
using CodeWriter.Async;
using Assets.game.logic.playground.common;
using Assets.game.model.knife;

namespace Assets.game.scenes.game
{
    public class GameKnifeBodyViewModel : IKnifeBodyViewModel
    {
        private readonly IGameInteractor m_interactor;

        public GameKnifeBodyViewModel(IGameInteractor interactor)
        {
            m_interactor = interactor; 
        }

        public float angle
        {
            get { return m_interactor.game.knifeRotation; }
        }

        public float positionY
        {
            get { return m_interactor.game.knifePosition; }
        }

        public bool grounded
        {
            get { return m_interactor.game.knifeState == KnifeState.Grounded; }
        }

        /// <summary>
        /// Only FreeFalling counts here; Fallen and every other state give false.
        /// </summary>
        public bool freeFalling
        {
            get { return m_interactor.game.knifeState == KnifeState.FreeFalling; }
        }
    }
}
