/*
 * Drives the background view through the throw cycle. A throw marks the knife as in flight and
 * tells the view it is flying. A fail or success then passes the knife body's collision point to
 * the view, as free on fail and freeze on success, when a flight was marked, and reports the
 * grounding. Until Setup supplies a background view, every callback returns at once.
 */
using Assets.game.logic.playground.common;
using Assets.game.logic.playground.common.behaviours;
using Assets.game.model.knife;
using Assets.game.views.background;
using Assets.game.views.game;

namespace Assets.game.scenes.game.gameBehaviours {
    class BackgroundGameBehaviour : LocalGameBehaviourBase {
        private BackgroundView m_backgroundView;
        private KnifeBodyView m_knifeBodyView;
        /// <summary>
        /// Set by a throw; only a fail clears it.
        /// </summary>
        private bool m_isPlaying;

        public void Setup(BackgroundView backgroundView, KnifeBodyView knifeBodyView) {
            m_backgroundView = backgroundView;
            m_knifeBodyView = knifeBodyView;
        }

        public override void PostKnifeThrowing(ILocalGame game) {
            if (m_backgroundView == null) {
                return;
            }

            m_isPlaying = true;
            m_backgroundView.OnKnifeFlying();
        }

        public override void PostKnifeThrowFail(ILocalGame game, FailInfo failInfo) {
            if (m_backgroundView == null) {
                return;
            }

            if (m_isPlaying) {
                m_backgroundView.OnKnifeFree(
                    m_knifeBodyView.GetCollisionPoint()
                );
            }

            m_isPlaying = false;
            m_backgroundView.OnGrounded(false, false);
        }

        public override void PostKnifeThrowSuccess(ILocalGame game, ThrowInfo info) {
            if (m_backgroundView == null) {
                return;
            }

            if (m_isPlaying) {
                m_backgroundView.OnKnifeFreeze(
                    m_knifeBodyView.GetCollisionPoint()
                );
            }

            // OnGrounded's first argument separates success from fail; any landing with a perfect
            // row of one or more counts as perfect.
            bool isPerfectFlip = info.perfectRow >= 1;
            m_backgroundView.OnGrounded(true, isPerfectFlip);
        }
    }
}
