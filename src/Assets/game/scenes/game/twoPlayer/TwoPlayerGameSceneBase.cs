/*
 * Provides the shared frame for scenes that run two games side by side, one per playground.
 * Subclasses build an interactor for each side and hand it to InitializeLeftGame or
 * InitializeRightGame, which store the playground made by the inherited CreatePlayground for that
 * PlayerSide. Update then ticks both games every frame, and OnDrop releases whichever playgrounds
 * were created after the base scene's own teardown.
 */
using Assets.game.logic.playground.common;
using Assets.game.scenes.game.gameInteractors.simple;
using Assets.game.views.game.pvp;
using OEPFramework;
using Task = System.Threading.Tasks.Task;

namespace Assets.game.scenes.game.twoPlayer
{
    abstract class TwoPlayerGameSceneBase : BaseGameScene
    {
        protected Playground m_leftPlayground;
        protected Playground m_rightPlayground;
        
        protected TwoPlayerGameSceneBase(){}

        public Playground leftPlayground { get { return m_leftPlayground; } }
        public Playground rightPlayground { get { return m_rightPlayground; } }

        protected override bool? goldVisible { get { return false; } }

        protected virtual void InitializeLeftGame(IGameInteractor interactor)
        {
            m_leftPlayground = CreatePlayground(interactor, PlayerSide.Left);
        }

        protected virtual void InitializeRightGame(IGameInteractor interactor)
        {
            m_rightPlayground = CreatePlayground(interactor, PlayerSide.Right);
        }

        protected override void OnDrop()
        {
            base.OnDrop();
            if (m_leftPlayground != null)
            {
                DropPlayground(m_leftPlayground);
            }
            if (m_rightPlayground != null)
            {
                DropPlayground(m_rightPlayground);
            }
        }

        /// <summary>
        /// Does not call the base Update; both sides receive the same deltaTime, so they advance in
        /// step, and the null checks let a frame pass before either side exists.
        /// </summary>
        protected override void Update()
        {
            var deltaTime = UnityEngine.Time.deltaTime;
            if (m_leftPlayground != null)
            {
                m_leftPlayground.interactor.game.Update(deltaTime);
            }
            if (m_rightPlayground != null)
            {
                m_rightPlayground.interactor.game.Update(deltaTime);
            }
        }
    }
}
