/*
 * Runs a player-versus-player match driven by an IPvpFight, which supplies both players' knife and
 * level, extra game behaviours, the scores, the remaining time and the end-of-game event. The
 * constructor builds the local player's game on the right, then the opponent's on the left, then
 * the view, then connects the background and event behaviours to that view, and each step relies
 * on the ones before it. Games are ticked only while the fight reports isPlaying, and the fight is
 * started by the action handed to the view model. Scores and time reach the view through atoms
 * that listen to the fight only while active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.game.scenes.game.gameBehaviours;
using Assets.game.views.game;
using Assets.game.views.game.pvp;
using CodeWriter.Async;
using CodeWriter.Config;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;
using Assets.game.logic.account;
using Assets.game.model.knife;
using Assets.game.scenes.game.gameInteractors.simple;
using OEPFramework;

namespace Assets.game.scenes.game.twoPlayer.pvp
{
    internal class PvpGameScene : TwoPlayerGameSceneBase
    {
        protected readonly IConfig m_config = Locator.Resolve<IConfig>();
        protected readonly IAppContext m_context = Locator.Resolve<IAppContext>();
        protected readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        protected readonly IAccount m_account = Locator.Resolve<IAccount>();

        protected readonly RawNode m_settings;
        protected readonly RawNode m_knivesSettings;

        private readonly ILocalGameInteractor m_localInteractor;
        private readonly IPvpFight m_fight;
        private readonly PvpGameView m_gameView;

        private readonly IAtom<int> m_leftScore;
        private readonly IAtom<int> m_rightScore;
        private readonly IAtom<int> m_timeLeft;

        public PvpGameScene(IPvpFight fight)
        {
            m_fight = fight;
            // Subscribed here and removed first thing in OnDrop.
            m_fight.gameEnded += OnGameEnded;

            m_settings = m_config.GetRawNode(Defines.Config.Settings);
            m_knivesSettings = m_config.GetRawNode(Defines.Config.Knives);

            // The left score follows the Remote side and the right score the Local side, matching
            // the opponent's game on the left and the local game on the right.
            m_leftScore = new PvpFightScoreAtom(m_fight, PvpFightPlayerSide.Remote);
            m_rightScore = new PvpFightScoreAtom(m_fight, PvpFightPlayerSide.Local);
            m_timeLeft = new PvpFightTimeAtom(m_fight);

            BackgroundGameBehaviour playerBackgroundBehaviour;
            EventViewBehaviour eventViewBehaviour;
            var localInteractor = CreateRightGame(m_fight.localPlayerInfo, out playerBackgroundBehaviour, out eventViewBehaviour);
            InitializeRightGame(localInteractor);
            m_localInteractor = localInteractor as ILocalGameInteractor;

            BackgroundGameBehaviour opponentBackgroundBehaviour;
            var opponentInteractor = CreateLeftGame(m_fight.remotePlayerInfo, out opponentBackgroundBehaviour);
            InitializeLeftGame(opponentInteractor);

            // CreateGameView has to follow both Initialize calls: building the model reads
            // m_localInteractor at once, and the Setup calls below need the view's events panel
            // and both playgrounds' background and knife body views.
            m_gameView = CreateGameView();
            eventViewBehaviour.Setup(m_gameView.eventsPanel);
            playerBackgroundBehaviour.Setup(rightPlayground.backgroundView, rightPlayground.knifeBodyView);
            opponentBackgroundBehaviour.Setup(leftPlayground.backgroundView, leftPlayground.knifeBodyView);

            RegisterGameCallbacks();

            // The speed selector starts open only when the knife has more than one mode; a knife
            // with a single mode gets it closed.
            bool speedsOpened = m_localInteractor.knifeDef.modes.Length > 1;
            m_gameView.speedsPanel.SetSpeedsOpened(speedsOpened);

            m_gameView.Show();
        }

        /// <summary>
        /// The fight subscription and game callbacks are removed and the view dropped before
        /// base.OnDrop, which in turn drops the playgrounds last.
        /// </summary>
        protected override void OnDrop()
        {
            m_fight.gameEnded -= OnGameEnded;
            UnregisterGameCallbacks();

            m_gameView.HideAndDrop();

            base.OnDrop();
        }

        protected override void OnPause()
        {
            base.OnPause();

            m_gameView.Hide();
        }

        protected override void OnResume()
        {
            base.OnResume();

            m_gameView.Show();
        }

        /// <summary>
        /// Before the fight starts and once it stops playing, neither game is ticked, so both
        /// boards stay frozen.
        /// </summary>
        protected override void Update()
        {
            if (!m_fight.isPlaying)
                return;

            base.Update();
        }

        protected PvpGameView CreateGameView()
        {
            var model = CreateGameModel();
            return UIViews.Resolve<PvpGameView, IPvpGameModel>(Defines.UI.PvpGame, model);
        }

        /// <summary>
        /// Picks one of three fixed texts: one when winner is null, one for the Local side, and one
        /// for any other side; after the alert is closed the main menu opens.
        /// </summary>
        private void OnGameEnded(PvpFightPlayerSide? winner)
        {
            var winnerDescription = winner == null ? "Ничья" :
                winner == PvpFightPlayerSide.Local ? "Победа" : "Поражение";
            router.Alert("Игра окончена", winnerDescription, false, "В меню").Then(() =>
            {
                router.OpenMainMenu(SceneReferrer.Unknown);
            });
        }

        #region game callbacks

        private void RegisterGameCallbacks()
        {
            m_localInteractor.game.knifeThrowing += OnKnifeThrowing;
            m_localInteractor.game.knifeThrowSuccess += OnKnifeThrowSuccess;
        }

        private void UnregisterGameCallbacks()
        {
            m_localInteractor.game.knifeThrowing -= OnKnifeThrowing;
            m_localInteractor.game.knifeThrowSuccess -= OnKnifeThrowSuccess;
        }

        /// <summary>
        /// Hides the speed selector as soon as the local player starts a throw.
        /// </summary>
        protected virtual void OnKnifeThrowing()
        {
            m_gameView.speedsPanel.SetSpeedsOpened(false);
        }

        /// <summary>
        /// Gold from flips, perfect hits and extra steps is summed and granted together with skill
        /// gold in one award, while skill gold alone is also passed to SimulateCurrency at the
        /// skill panel's world position. For example flips 3, perfect 2, extra step 0 and skill 5
        /// grant 10 gold, 5 of it simulated.
        /// </summary>
        protected virtual void OnKnifeThrowSuccess(Assets.game.logic.playground.common.ThrowInfo info)
        {
            if (info.skill != Assets.game.logic.playground.common.SkillType.None)
            {
                m_gameView.skillPanel.OnSkillUsed();
            }

            if (info.skillGold > 0)
            {
                SimulateCurrency("gold", info.skillGold, m_gameView.skillPanel.skillWorldPosition);
            }

            var totalGold = info.flipsGold + info.perfectGold + info.extraStepGold;
            m_context.ExecuteCommand(
                new Assets.game.commands.GrantAwardCommand(Assets.game.model.shared.award.AwardDef.NewGoldAward(totalGold + info.skillGold))
            );
        }

        #endregion

        #region speeds

        /// <summary>
        /// Returns false with a toast when the knife does not support the mode, false silently when
        /// the mode is already current, and true after switching the game's knife mode.
        /// </summary>
        bool ChangeSpeed(KnifeMode knifeMode)
        {
            if (Array.IndexOf(m_localInteractor.knifeDef.modes, knifeMode) == -1)
            {
                Toast(Localization.Localize("TOAST_SPEED_UNAVAILABLE"));
                return false;
            }

            if (m_localInteractor.knifeMode.value == knifeMode)
                return false;

            m_localInteractor.game.SetKnifeMode(knifeMode);
            return true;
        }

        /// <summary>
        /// One speed model is made for every mode in KnifeUtils.AllKnifeModes, including modes the
        /// knife lacks, so clicking one of those ends in the unavailable-mode toast; ChangeSpeed's
        /// result is discarded.
        /// </summary>
        private ISpeedModel CreateSpeedModel(KnifeMode mode)
        {
            return new GameSpeedModel(m_localInteractor, mode)
            {
                onSpeedClick = () => { ChangeSpeed(mode); },
            };
        }

        #endregion


        /// <summary>
        /// Each text atom is a function over current state, so the view reads fresh values; the
        /// left player's name and rank are fixed strings.
        /// </summary>
        protected IPvpGameModel CreateGameModel()
        {
            var leftScoreAtom = Atom.Func(() => m_leftScore.value.ToString());
            var rightScoreAtom = Atom.Func(() => m_rightScore.value.ToString());
            var leftNameAtom = Atom.Func(() => "Left player");
            var leftRankNameAtom = Atom.Func(() => "R 1234");
            var timeAtom = Atom.Func(() =>
            {
                var secondsLeft = m_timeLeft.value;
                // Formats seconds as minutes and zero-padded seconds: 75 becomes 1:15 and 5
                // becomes 0:05.
                return $"{secondsLeft / 60}:{secondsLeft % 60:00}";
            });
            var speedsPanel = new SpeedsPanel(KnifeUtils.AllKnifeModes.Select(mode=>CreateSpeedModel(mode)).ToArray(), Atom.Func(() =>
            {
                return m_localInteractor.knifeState.value == Assets.game.logic.playground.common.KnifeState.Idle;
            }));
            var eventsPanel = new EventsPanel();

            IGamePointerViewModel pointerViewModel;
            if (m_localInteractor.input is IPointerInputModule)
            {
                pointerViewModel = new GamePointerViewModel(m_localInteractor.input as IPointerInputModule);
            }
            else
            {
                pointerViewModel = new NullGamePointerViewModel();
            }
            // The skill icon sprite is loaded only when the knife defines one, otherwise null; the
            // click action shows the knife's localized skill tooltip in an alert.
            var skillPanel = new SkillPanel(Atom.Func(() => m_localInteractor.knifeDef.skillIcon != null
                        ? m_resources.LoadSprite(m_localInteractor.knifeDef.skillIcon)
                        : null), () =>
                {
                    var title = Localization.Localize("SKILL_POPUP_TITLE");
                    var ok = Localization.Localize("SKILL_POPUP_OK");
                    var description = Localization.Localize(m_localInteractor.knifeDef.skillTooltip);
                    router.Alert(title, description, true, ok);
                });

            // The final action is where the fight starts, so Update stays gated until the view
            // invokes it.
            return new PvpGameModel(leftScoreAtom, rightScoreAtom, leftNameAtom, leftRankNameAtom, timeAtom, speedsPanel, eventsPanel, pointerViewModel, skillPanel, () => { m_fight.Start(); });
        }

        /// <summary>
        /// Builds the opponent's game without input, audio, event or replay behaviours: the fight's
        /// remote behaviours come first, then a RestartOnFailBehaviour and the background behaviour
        /// returned through the out parameter.
        /// </summary>
        protected virtual IGameInteractor CreateLeftGame(PvpFightPlayerInfo info, out BackgroundGameBehaviour backgroundBehaviour)
        {
            var game = new Assets.game.logic.playground.common.Game(m_knivesSettings, m_settings);
            var behaviours = new List<Assets.game.logic.playground.common.ILocalGameBehaviour>(m_fight.remotePlayerBehaviours);
            behaviours.Add(new Assets.game.logic.playground.common.behaviours.RestartOnFailBehaviour(1f));
            behaviours.Add(backgroundBehaviour = new BackgroundGameBehaviour());
            var gameAdapter = new Assets.game.logic.playground.common.adapters.GameAdapter(game, info.knife, info.level, behaviours.ToArray());
            var interactor = new GameInteractor(gameAdapter);
            // The knife mode is set after the interactor exists because the preferred mode is read
            // from its knifeDef, and only then is the game restarted.
            gameAdapter.SetKnifeMode(GameUtils.GetPreferredMode(interactor.knifeDef));
            gameAdapter.Restart();
            return interactor;
        }

        /// <summary>
        /// Builds the local player's game: the fight's local behaviours first, then
        /// restart-on-fail, input from a module made from settings, audio, background, event
        /// display, a replay recorder and a callback behaviour.
        /// </summary>
        protected virtual IGameInteractor CreateRightGame(PvpFightPlayerInfo info, out BackgroundGameBehaviour backgroundBehaviour, out EventViewBehaviour eventViewBehaviour)
        {
            var input = InputModuleFactory.Create(m_settings);
            var behaviours = new List<Assets.game.logic.playground.common.ILocalGameBehaviour>(m_fight.localPlayerBehaviours);
            behaviours.Add(new Assets.game.logic.playground.common.behaviours.RestartOnFailBehaviour(1f));
            behaviours.Add(new InputGameBehaviour(input));
            behaviours.Add(new AudioGameBehaviour());
            behaviours.Add(backgroundBehaviour = new BackgroundGameBehaviour());
            behaviours.Add(eventViewBehaviour = new EventViewBehaviour());
            // The same stream is written by the recorder and read by the restart callback, which
            // logs the recorded replay as Base64 together with the knife and level.
            var replayStream = new Assets.game.logic.playground.common.behaviours.replays.ReplayStreamWriter();
            behaviours.Add(new Assets.game.logic.playground.common.behaviours.replays.ReplayRecorderBehaviour(replayStream, true));
            behaviours.Add(new Assets.game.logic.playground.common.behaviours.CallbacksBehaviour()
            {
                restart = () =>
                {
                    UnityEngine.Debug.Log($"REPLAY RECORDED! knife={info.knife} level={info.level}\n\n{System.Convert.ToBase64String(replayStream.data)}\n");
                }
            });
            var game = new Assets.game.logic.playground.common.Game(m_knivesSettings, m_settings);
            var gameAdapter = new Assets.game.logic.playground.common.adapters.GameAdapter(game, info.knife, info.level, behaviours.ToArray());
            var interactor = new LocalGameInteractor(gameAdapter, input);
            gameAdapter.SetKnifeMode(GameUtils.GetPreferredMode(interactor.knifeDef));
            gameAdapter.Restart();
            return interactor;
        }
    }

    #region atoms

    /// <summary>
    /// Exposes one side's score: the initial value comes from GetScore through the base function,
    /// and later values are pushed from scoreChanged, which is subscribed only while the atom is
    /// active.
    /// </summary>
    class PvpFightScoreAtom : Atom<int>
    {
        private readonly IPvpFight m_fight;
        private readonly PvpFightPlayerSide m_playerSide;

        public PvpFightScoreAtom(IPvpFight fight, PvpFightPlayerSide playerSide)
            : base(null, AtomRefreshStrategy.NeverRefresh, next => fight.GetScore(playerSide))
        {
            m_fight = fight;
            m_playerSide = playerSide;
        }

        protected override void OnActive()
        {
            base.OnActive();
            m_fight.scoreChanged += M_fight_scoreChanged;
        }

        protected override void OnInactive()
        {
            base.OnInactive();
            m_fight.scoreChanged -= M_fight_scoreChanged;
        }

        private void M_fight_scoreChanged(PvpFightPlayerSide playerSide, int score)
        {
            // Score changes for the other side are ignored.
            if (playerSide == m_playerSide)
                value = score;
        }
    }

    /// <summary>
    /// Exposes the fight's remaining seconds the same way, reading timeLeft at first and taking
    /// pushes from timeLeftChanged while active.
    /// </summary>
    class PvpFightTimeAtom : Atom<int>
    {
        private readonly IPvpFight m_fight;

        public PvpFightTimeAtom(IPvpFight fight)
            : base(null, AtomRefreshStrategy.NeverRefresh, next => fight.timeLeft)
        {
            m_fight = fight;
        }

        protected override void OnActive()
        {
            base.OnActive();
            m_fight.timeLeftChanged += M_fight_timeLeftChanged;
        }

        protected override void OnInactive()
        {
            base.OnInactive();
            m_fight.timeLeftChanged -= M_fight_timeLeftChanged;
        }

        private void M_fight_timeLeftChanged(int secondsLeft)
        {
            value = secondsLeft;
        }
    }

    #endregion
}
