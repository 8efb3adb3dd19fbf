/*
 * Connects an input module to a local game. Each update polls the module and throws with the
 * module's force when the module reports Throw. Input is turned on at knife restart and after a
 * successful landing and turned off while the knife is thrown. Speed mode changes are passed on to
 * the module.
 */
using Assets.game.logic.playground.common;
using Assets.game.logic.playground.common.behaviours;
using Assets.game.model.knife;

namespace Assets.game.scenes.game.gameBehaviours {
    class InputGameBehaviour : LocalGameBehaviourBase {
        private readonly IInputModule m_input;

        public InputGameBehaviour(IInputModule input) {
            m_input = input;
        }

        public override bool PreUpdate(ILocalGame game, float deltaTime) {
            m_input.Update();
            if (m_input.state == InputModuleState.Throw) {
                game.Throw(m_input.force.value);
            }

            return true;
        }

        public override void PostKnifeModeChanged(ILocalGame game, KnifeMode knifeMode) {
            m_input.SetKnifeMode(knifeMode);
        }

        public override void PostKnifeRestart(ILocalGame game) {
            m_input.Activate();
        }

        public override void PostKnifeThrowing(ILocalGame game) {
            m_input.Deactivate();
        }

        public override void PostKnifeThrowSuccess(ILocalGame game, ThrowInfo info) {
            m_input.Activate();
        }
    }
}
