/*
 * Turns a failed throw into a delayed full restart. The fail hook starts a countdown, PreUpdate
 * runs it down by each frame's time and calls Restart at zero, and a knife restart clears the
 * countdown.
 */
namespace Assets.game.logic.playground.common.behaviours
{
    /// <summary>Restarts the game a while after the knife fell.</summary>
    public class RestartOnFailBehaviour : LocalGameBehaviourBase
    {
        private readonly float m_delay;
        private float? m_restartIn;

        public RestartOnFailBehaviour(float delaySeconds)
        {
            m_delay = delaySeconds;
        }

        public override bool PreUpdate(ILocalGame game, float deltaTime)
        {
            if (m_restartIn.HasValue)
            {
                // With a 1.5 s delay and 0.5 s frames, the restart happens on the third update
                // after the fail.
                m_restartIn -= deltaTime;
                if (m_restartIn <= 0f)
                {
                    m_restartIn = null;
                    game.Restart();
                }
            }
            return true;
        }

        public override void PostKnifeRestart(ILocalGame game)
        {
            m_restartIn = null;
        }

        public override void PostKnifeThrowFail(ILocalGame game, FailInfo failInfo)
        {
            m_restartIn = m_delay;
        }
    }
}
