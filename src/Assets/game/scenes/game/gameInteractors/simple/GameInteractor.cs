/*
 * Wraps a game for the views. The interactor looks up the knife and level definitions for the
 * game's ids. It exposes the game's mode, state, total score and score on the current mode as
 * atoms. Its factory methods build the background, knife and knife body models around itself. Each
 * atom's pull function reads the value from the game. While the atom is active, it subscribes to
 * the matching game event and writes new values in, then unsubscribes when inactive.
 */
using Assets.game.logic.knivesRepo;
using Assets.game.logic.levelsRepo;
using Assets.game.logic.playground.common;
using Assets.game.model.knife;
using Assets.game.model.level;
using Assets.game.views.background;
using Assets.game.views.game;
using CodeWriter.Async;
using CodeWriter.Unity;

namespace Assets.game.scenes.game.gameInteractors.simple {
    public class GameInteractor : IGameInteractor {
        private readonly LevelsRepo m_levelsRepo = Locator.Resolve<LevelsRepo>();
        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        // ---
        protected readonly IGame m_baseGame;
        // ---
        public KnifeDef knifeDef { get; private set; }
        public LevelDef levelDef { get; private set; }
        // ---
        public IAtom<KnifeMode> knifeMode { get; private set; }
        public IAtom<KnifeState> knifeState { get; private set; }
        public IAtom<int> score { get; private set; }
        public IAtom<int> scoreOnCurrentMode { get; private set; }
        // ---
        public IGame game {
            get { return m_baseGame; }
        }

        /// <summary>
        /// Definitions are fetched once here, so they match the knife and level the game has at
        /// construction.
        /// </summary>
        public GameInteractor(IGame game) {
            m_baseGame = game;
            // ---
            KnifeDef knifeDef = m_knivesRepo.GetKnife(game.knife);
            LevelDef levelDef = m_levelsRepo.GetLevel(game.level);
            // ---
            this.knifeDef = knifeDef;
            this.levelDef = levelDef;
            this.knifeState = new GameStateAtom(game);
            this.score = new GameScoreAtom(game);
            this.scoreOnCurrentMode = new GameScoreOnCurrentModeAtom(game);
            this.knifeMode = new GameModeAtom(game);
        }

        /// <summary>
        /// Virtual, so a subclass can supply other models; each call builds a new model bound to
        /// this interactor.
        /// </summary>
        public virtual IBackgroundModel CreateBackgroundModel() {
            return new GameBackgroundModel(this);
        }

        public virtual IKnifeModel CreateKnifeModel() {
            return new GameKnifeModel(this);
        }

        public virtual IKnifeBodyViewModel CreateKnifeBodyModel() {
            return new GameKnifeBodyViewModel(this);
        }
    }

    public abstract class GameAtom<T> : Atom<T> {
        protected readonly IGame game;

        /// <summary>
        /// All game atoms use Smart refresh and a pull delegate that reads straight from the game.
        /// </summary>
        public GameAtom(IGame game, AtomPull<T> pull) : base(null, AtomRefreshStrategy.Smart, pull) {
            this.game = game;
        }
    }

    public class GameModeAtom : GameAtom<KnifeMode> {
        /// <summary>
        /// The pull ignores its argument and reads game.knifeMode; the event handler pushes later
        /// changes.
        /// </summary>
        public GameModeAtom(IGame game) : base(game, (next) => {
            return game.knifeMode;
        }) { }

        protected override void OnActive() {
            base.OnActive();
            game.modeChanged += Game_modeChanged;
        }

        /// <summary>
        /// Unsubscribing here stops the game's event from keeping a reference to an inactive atom.
        /// </summary>
        protected override void OnInactive() {
            base.OnInactive();
            game.modeChanged -= Game_modeChanged;
        }

        private void Game_modeChanged(KnifeMode knifeMode) {
            value = knifeMode;
        }
    }

    public class GameStateAtom : GameAtom<KnifeState> {
        public GameStateAtom(IGame game) : base(game, (next) => {
            return game.knifeState;
        }) { }

        protected override void OnActive() {
            base.OnActive();
            game.stateChanged += Game_stateChanged;
        }

        protected override void OnInactive() {
            base.OnInactive();
            game.stateChanged -= Game_stateChanged;
        }

        private void Game_stateChanged(KnifeState knifeState) {
            value = knifeState;
        }
    }

    public class GameScoreAtom : GameAtom<int> {
        public GameScoreAtom(IGame game) : base(game, (next) => {
            return game.score;
        }) { }

        protected override void OnActive() {
            base.OnActive();
            game.gameScoreChanged += Game_gameScoreChanged;
        }

        protected override void OnInactive() {
            base.OnInactive();
            game.gameScoreChanged -= Game_gameScoreChanged;
        }

        private void Game_gameScoreChanged(int score) {
            value = score;
        }

    }

    public class GameScoreOnCurrentModeAtom : GameAtom<int> {
        public GameScoreOnCurrentModeAtom(IGame game) : base(game, (next) => {
            return game.scoreOnCurrentMode;
        }) { }

        protected override void OnActive() {
            base.OnActive();
            game.gameScoreChanged += Game_gameScoreChanged;
        }

        protected override void OnInactive() {
            base.OnInactive();
            game.gameScoreChanged -= Game_gameScoreChanged;
        }

        /// <summary>
        /// The event carries the total score, not the per-mode one, so the handler ignores its
        /// argument and rereads scoreOnCurrentMode from the game.
        /// </summary>
        private void Game_gameScoreChanged(int score) {
            value = game.scoreOnCurrentMode;
        }

    }
}
