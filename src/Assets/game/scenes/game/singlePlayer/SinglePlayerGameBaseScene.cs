/*
 * Base for single-player scenes: InitializeGame stores the local game interactor and builds one
 * playground for it with PlayerSide.Full. Update then advances that playground's game by each
 * frame's delta time, and OnDrop releases the playground before the base scene's own cleanup.
 */
using Assets.game.logic.playground.common;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.scenes.game.singlePlayer
{
    abstract class SinglePlayerGameBaseScene : BaseGameScene
    {
        private ILocalGameInteractor m_localInteractor;
        public ILocalGameInteractor localInteractor
        {
            get {
                return m_localInteractor;
            }
        }

        private Playground m_playground;
        public Playground playground
        {
            get {
                return m_playground;
            }
        }

        protected SinglePlayerGameBaseScene()
        {
        }

        /// <summary>
        /// Must run before Update or OnDrop can reach the game; until then m_playground is null and
        /// both skip it.
        /// </summary>
        protected void InitializeGame(ILocalGameInteractor localGame)
        {
            m_localInteractor = localGame;
            m_playground = CreatePlayground(m_localInteractor, PlayerSide.Full);
        }

        protected override void OnDrop()
        {
            if(m_playground != null)
            {
                DropPlayground(m_playground);
            }
            
            base.OnDrop();
        }

        /// <summary>
        /// Does not call base.Update; the only per-frame work here is stepping the game.
        /// </summary>
        protected override void Update()
        {
            var deltaTime = Time.deltaTime;

            if(m_playground != null)
            {
                m_playground.interactor.game.Update(deltaTime);
            }
        }
    }
}
