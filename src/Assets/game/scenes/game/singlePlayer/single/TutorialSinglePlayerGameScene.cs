/*
 * Runs the first-game tutorial as a chain of named states on top of the ordinary single-player
 * scene. Input changes, throw successes and throw failures pick the next state through Enter,
 * which waits out the current state's lifetime unless told to skip the wait. Each state's action
 * updates the tutorial view, and several queue a follow-up state at once. Four successful flips
 * are required: until then finished games restart after a second and the game UI stays hidden. The
 * last flip leads through the closing states to FinalState, whose completer lets ShowGameResults
 * return to the main menu.
 */
using System;
using System.Collections.Generic;
using Assets.game.logic.adsTimeBonus;
using Assets.game.logic.analytics;
using CodeWriter.Async;
using CodeWriter.ExtensionMethods;
using CodeWriter.Localization;
using CodeWriter.Logging;
using CodeWriter.Unity;
using Assets.game.model.knife;
using Assets.game.views.gameTutorial;
using Assets.game.logic.playground.common;
using Assets.game.logic.tutorial;
using Assets.game.views;
using Assets.plugins.ClientScsAdapter;
using UnityEngine;
using Assets.game.views.tutorialMask;

namespace Assets.game.scenes.game.singlePlayer.single
{
    internal class TutorialSinglePlayerGameScene : SinglePlayerGameScene
    {
        private readonly GameTutorialModel m_tutorialModel;
        private readonly GameTutorialView  m_tutorialView;
        private readonly Tutorial m_tutorial = Locator.Resolve<Tutorial>();
        private readonly AdsTimeBonus m_adsTimeBonus = Locator.Resolve<AdsTimeBonus>();

        /// <summary>
        /// Successful flips still needed: 4 before the first success, while input hints still
        /// follow the press; 3 opens the gold and try-yourself chain; 2 and 1 show the counter; 0
        /// ends the tutorial.
        /// </summary>
        private int m_remainingNoLoseFlips = 4;

        /// <summary>
        /// Completed in FinalState; ShowGameResults waits on its future before leaving for the main
        /// menu.
        /// </summary>
        private Completer m_tutorialCompleter = new Completer();

        private const float GAME_RESTART_TIME = 1f;

        private static readonly ILog m_log = LogManager.GetLogger("Tutorial");

        /// <summary>
        /// Lifetime is the minimum time, in unscaled seconds, that a state stays before a later
        /// Enter may replace it; action runs on entry.
        /// </summary>
        private class State
        {
            public float lifetime;
            public Action action;
        }

        /// <summary>
        /// Pending delayed entry, disposed when a newer Enter or OnDrop arrives, so only the latest
        /// requested state runs.
        /// </summary>
        private Timer m_transition;
        /// <summary>
        /// Unscaled time at which the current state's lifetime ends; Enter measures its delay
        /// against it.
        /// </summary>
        private float m_exitTime;
        private bool m_tutorialCompleted;

        /// <summary>
        /// These values serve only as keys into m_states and as names in the debug log; they are
        /// never shown to the player.
        /// </summary>
        private const string PRESS_AND_HOLD  = "press and hold";
        private const string RELEASE_TO_FLIP = "release to flip";
        private const string MORE_COMPRESSED = "more compressed";
        private const string GOLD_FOR_FLIP   = "gold for flips";
        private const string BRILLIANT       = "brilliat";
        private const string TRY_YOURSELF    = "try yourself";
        private const string CONGRATULATION  = "confgradulations";
        private const string NOW_TRY_YOUR_BEST = "now try your best";
        private const string FINAL           = "final";

        private readonly Dictionary<string, State> m_states;

        /// <summary>
        /// Localization key of the current hint, kept so OnResume can render it again.
        /// </summary>
        private string m_text;

        public TutorialSinglePlayerGameScene()
        {
            m_tutorialModel = new GameTutorialModel();

            // Reads localInteractor inside the constructor, so the base constructor must already
            // have set it up. Tap input gets the tap tutorial layout; any other input type gets
            // the swipe one.
            var viewPath = this.localInteractor.input.type == InputModuleType.Tap
                ? Defines.UI.GameTutorialTap
                : Defines.UI.GameTutorialSwipe;
            m_tutorialView  = UIViews.Resolve<GameTutorialView, IGameTutorialModel>(viewPath, m_tutorialModel);
            m_tutorialView.Show();

            this.localInteractor.input.stateChanged += OnInputStateChanged;

            m_states = new Dictionary<string, State>()
            {
                { PRESS_AND_HOLD,  new State { action = PressAndHoldState,  lifetime = 0.0f } },
                { RELEASE_TO_FLIP, new State { action = ReleaseToFlipState, lifetime = 0.5f } },
                { MORE_COMPRESSED, new State { action = MoreCompressedState, lifetime = 2.0f } },
                { GOLD_FOR_FLIP,   new State { action = GoldForFlipState,   lifetime = 2.0f } },
                { BRILLIANT,       new State { action = BrilliantState,     lifetime = 2.0f } },
                { TRY_YOURSELF,    new State { action = TryYourselfState,   lifetime = 2.4f } },
                { CONGRATULATION,  new State { action = CongratulationState, lifetime = 1.6f } },
                { NOW_TRY_YOUR_BEST,  new State { action = NowTryYourBestState, lifetime = 1.6f } },
                { FINAL,           new State { action = FinalState,         lifetime = 0.0f } },
            };

            // Lifetime is 0 and m_exitTime is still 0, so the delay is not positive and the first
            // hint goes through Timer.Run without waiting.
            Enter(PRESS_AND_HOLD, dontUseAnimations: false);

            m_analytics.TutorialUpdate("TryFlip", TutorialStepState.Started);
        }

        protected override void OnDrop()
        {
            base.OnDrop();
            this.localInteractor.input.stateChanged -= OnInputStateChanged;
            if(m_transition != null) m_transition.Dispose();
            m_tutorialView.HideAndDrop();
        }

        protected override void OnPause()
        {
            base.OnPause();
            m_tutorialView.Hide();
        }

        protected override void OnResume()
        {
            base.OnResume();
            
            // The completion flag lives in the Tutorial service, so once FinalState has run a
            // resumed scene keeps the tutorial view hidden.
            if(!this.m_tutorial.Get(Defines.Tutorial.Game).completed)
            {
                m_tutorialView.Show();
                RenderText();
            }
        }

        protected override void ShowGameUI()
        {
            // Keeps the regular game UI hidden until all four tutorial flips have landed.
            if(m_remainingNoLoseFlips > 0) return;

            base.ShowGameUI();
        }

        /// <summary>
        /// Supplies no result view for this scene.
        /// </summary>
        protected override views.gameResult.GameResultView CreateGameResultView()
        {
            return null;
        }

        protected override Future ShowGameResults(bool showInterstitial = true)
        {
            // While flips remain, a finished game is restarted after GAME_RESTART_TIME and the
            // returned future is already complete.
            if(m_remainingNoLoseFlips > 0)
            {
                Timer.Delayed(
                    GAME_RESTART_TIME,
                    () => this.localInteractor.game.Restart()
                );

                return Future.Value();
            }

            // After the last flip, waits for FinalState to complete m_tutorialCompleter, then
            // hides the game view, pauses 0.2 seconds and opens the main menu.
            return m_tutorialCompleter
                .future
                .Then(
                    () => m_gameView.Hide()
                )
                .Then(
                    () => Future.Delayed(0.2f)
                )
                .Then(
                    () => router.OpenMainMenu(SceneReferrer.GameTutorial)
                );
        }

        private void OnInputStateChanged(InputModuleState state)
        {
            // Input hints react only before the first successful flip. Starting to press jumps
            // straight to the release hint, skipping the current lifetime. Returning to idle while
            // the knife is idle restores the press hint.
            if(m_remainingNoLoseFlips == 4)
            {
                if(state == InputModuleState.Accelerating)
                {
                    Enter(RELEASE_TO_FLIP, dontUseAnimations: true);
                    return;
                }

                if(state == InputModuleState.Idle && this.localInteractor.knifeState.value == KnifeState.Idle)
                {
                    Enter(PRESS_AND_HOLD, dontUseAnimations: false);
                }
            }
        }

        protected override void OnKnifeThrowSuccess(ThrowInfo info)
        {
            base.OnKnifeThrowSuccess(info);

            if(m_remainingNoLoseFlips > 0)
            {
                m_remainingNoLoseFlips--;

                m_log.DebugFormat("Success flip: left {0} flips", m_remainingNoLoseFlips);
                // The counter tracks the last three flips: remaining 2 gives num 1 and remaining 1
                // gives num 2, both with total 3. At 3 or 0 it is cleared.
                if(m_remainingNoLoseFlips <= 2 && m_remainingNoLoseFlips > 0)
                {
                    var counter = Localization.Localize("TUTORIAL_FLIPS_COUNTER", "num", 3 - m_remainingNoLoseFlips, "total", 3);
                    m_tutorialModel.SetCounter(counter);
                }else
                {
                    m_tutorialModel.SetCounter(string.Empty);
                }

                // The first success (4 to 3) starts the gold, brilliant and try-yourself chain;
                // the last one (1 to 0) starts the closing chain.
                if(m_remainingNoLoseFlips == 3)
                {
                    Enter(GOLD_FOR_FLIP, dontUseAnimations: false);
                    return;

                }else if(m_remainingNoLoseFlips == 0)
                {
                    Enter(CONGRATULATION, dontUseAnimations: false);
                    return;
                }
            }
        }

        protected override void OnKnifeThrowFail(FailInfo failInfo)
        {
            base.OnKnifeThrowFail(failInfo);

            // A failed throw before any success shows the stronger-press hint, which falls back to
            // the press hint once its 2-second lifetime passes.
            if(m_remainingNoLoseFlips == 4)
            {
                Enter(MORE_COMPRESSED, dontUseAnimations: false);
            }
        }

        #region State functions

        private void PressAndHoldState()
        {
            if(this.localInteractor.input.type == InputModuleType.Tap)
            {
                SetText("TUTORIAL_GAME_PRESSANDHOLD");
                m_tutorialView.EnterPressAndHoldState();
            }else
            {
                SetText("TUTORIAL_GAME_SWIPE");
                m_tutorialView.EnterSwipeState();
            }
        }

        private void ReleaseToFlipState()
        {
            SetText("TUTORIAL_GAME_RELEASETOFLIP");
            m_tutorialView.EnterReleaseToFlipState();
        }

        private void MoreCompressedState()
        {
            if(this.localInteractor.input.type == InputModuleType.Swipe)
            {
                SetText("TUTORIAL_GAME_MORESWIPE");
                m_tutorialView.EnterMoreComperessedState();
            }else
            {
                SetText("TUTORIAL_GAME_MORECOMPRESSED");
                m_tutorialView.EnterMoreComperessedState();
            }

            // Requested now, but Enter holds it until this state's 2-second lifetime ends; an
            // input change before then cancels it.
            Enter(PRESS_AND_HOLD, dontUseAnimations: false);
        }

        private void GoldForFlipState()
        {
            SetText("TUTORIAL_GAME_GOLDFORFLIP");
            m_tutorialView.EnterGoldForFlipState();
            // Entered at time t, this state makes Brilliant run at t+2 and TryYourself at t+4,
            // because each entry resets m_exitTime before its action queues the next.
            Enter(BRILLIANT, dontUseAnimations: false);
        }

        private void BrilliantState()
        {
            m_tutorialView.DisableFinger();
            m_gameView.eventsPanel.OnCustomText(Localization.Localize("TUTORIAL_BRILLIANT"));
            
            Enter(TRY_YOURSELF, dontUseAnimations: false);
        }

        private void TryYourselfState()
        {
            m_gameView.eventsPanel.OnCustomText(Localization.Localize("TUTORIAL_TRYYOURSELF"));
            // When reached with three flips remaining, the counter gets num 0 and total 3.
            var counter = Localization.Localize("TUTORIAL_FLIPS_COUNTER", "num", 3 - m_remainingNoLoseFlips, "total", 3);
            m_tutorialModel.SetCounter(counter);
        }

        private void CongratulationState()
        {
            m_gameView.eventsPanel.OnCustomText(Localization.Localize("TUTORIAL_CONGRATULATIONS"));

            // Congratulation and NowTryYourBest each hold 1.6 seconds, so FinalState runs about
            // 3.2 seconds after this state starts.
            Enter(NOW_TRY_YOUR_BEST, dontUseAnimations: false);
        }

        private void NowTryYourBestState()
        {
            m_gameView.eventsPanel.OnCustomText(Localization.Localize("TUTORIAL_NOWTRYOURBEST"));

            Enter(FINAL, dontUseAnimations: false);
        }

        private void FinalState()
        {
            // Completing the completer releases the wait in ShowGameResults; the flag set next
            // turns later Enter calls into no-ops.
            m_tutorialView.Hide();
            m_tutorialCompleter.Complete();
            m_tutorialCompleted = true;

            this.m_tutorial.Get(Defines.Tutorial.Game).Complete();
            m_adsTimeBonus.GrantFirst();
            m_analytics.TutorialUpdate("TryFlip", TutorialStepState.Completed);
        }

        #endregion

        /// <summary>
        /// Stores the key rather than localized text; the model localizes it on each render.
        /// </summary>
        private void SetText(string text)
        {
            m_text = text;
            RenderText();   
        }

        private void RenderText()
        {
            m_tutorialModel.SetText(m_text);
        }

        /// <summary>
        /// Drops any pending entry first. If the current state's lifetime has passed, or
        /// dontUseAnimations is set, the state runs through Timer.Run; otherwise it waits out the
        /// rest. Entering sets m_exitTime from the new state's lifetime before its action runs, so
        /// an Enter made inside the action waits a full lifetime. Example: called at time 10 with
        /// m_exitTime 11.5, the state starts at 11.5.
        /// </summary>
        private void Enter(string stateName, bool dontUseAnimations = false)
        {
            if(m_tutorialCompleted) return;

            if(m_transition != null)
            {
                m_transition.Dispose();
            }

            Action resetState = () => {
                m_log.DebugFormat("Enter <{0}> state", stateName);
                
                var state = m_states[stateName];
                m_exitTime = Time.unscaledTime + state.lifetime;
                state.action();
            };

            var delay = m_exitTime - Time.unscaledTime;

            if(delay <= 0.0f || dontUseAnimations)
            {
                Timer.Run(resetState);
            }else
            {
                m_transition = Timer.Delayed(delay, resetState);
            }
        }
    }

    /// <summary>
    /// Holds the tutorial view's observable text and counter, both starting empty; SetText takes a
    /// localization key, while SetCounter takes finished text.
    /// </summary>
    internal class GameTutorialModel : IGameTutorialModel
    {
        private readonly Atom<string> m_text;
        private readonly Atom<string> m_counter;

        public GameTutorialModel()
        {
            m_text = Atom.Value(string.Empty);
            m_counter = Atom.Value(string.Empty);
        }

        public IAtom<string> text
        {
            get
            {
                return m_text;
            }
        }

        public IAtom<string> counter
        {
            get {
                return m_counter;
            }
        }

        public void SetText(string textKey)
        {
            m_text.value = Localization.Localize(textKey);
        }

        public void SetCounter(string val)
        {
            m_counter.value = val;
        }
    }
}
