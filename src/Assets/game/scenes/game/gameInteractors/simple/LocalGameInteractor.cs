/*
 * Extends the game interactor for a local game by keeping the local game and its input module, and
 * exposes the module's normalized force. Its game property hides the base one with the local game
 * type.
 */
using Assets.game.logic.playground.common;
using CodeWriter.Async;

namespace Assets.game.scenes.game.gameInteractors.simple {
    public class LocalGameInteractor : GameInteractor, ILocalGameInteractor {
        private readonly IInputModule m_input;
        private ILocalGame m_game;

        public LocalGameInteractor(ILocalGame game, IInputModule inputModule) : base(game) {
            m_game = game;
            m_input = inputModule;
        }

        public ILocalGame game {
            get { return m_game; }
        }

        public IInputModule input {
            get { return m_input; }
        }

        public IAtom<float> force01 {
            get { return m_input.force01; }
        }
    }
}
