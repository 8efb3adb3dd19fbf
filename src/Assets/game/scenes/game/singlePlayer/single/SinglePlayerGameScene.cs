/*
 * Runs one single-player round: the constructor builds the local game interactor with its
 * behaviours, creates the game, result and continue-after-fail views bound to live Atom models,
 * subscribes to game events and restarts the game. A failed throw leads, after a one-second delay,
 * either to the continue-after-fail offer or to ShowGameResults. ShowGameResults chains ad
 * bookkeeping, quest completion, an optional interstitial and the result view. A knife reset
 * brings the scene back to the game view. m_sceneState decides which view pause and resume hide or
 * show, and m_isContinueAfterFail limits the continue offer to once until the game raises
 * restarted.
 */
using System;
using System.Linq;
using CodeWriter.Async;
using CodeWriter.Config;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;
using Assets.game.commands;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.analytics;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.levelsRepo;
using Assets.game.logic.playground.common;
using Assets.game.logic.playground.common.adapters;
using Assets.game.logic.quests;
using Assets.game.model.knife;
using Assets.game.model.shared.award;
using Assets.game.scenes.commands;
using Assets.game.scenes.game.gameBehaviours;
using Assets.game.scenes.game.gameInteractors.simple;
using Assets.game.scenes.helpers;
using Assets.game.views.ContinueAfterFail;
using Assets.game.views.game;
using Assets.game.views.gameResult;

using UnityEngine;

namespace Assets.game.scenes.game.singlePlayer.single
{
	/// <summary>
	/// Scene controller that owns the three views and acts as the interactor control that speed
	/// buttons call back into through ChangeSpeed.
	/// </summary>
	internal class SinglePlayerGameScene : SinglePlayerGameBaseScene, IGameInteractorControl
	{
		protected readonly GameResultView m_resultView;
		protected readonly GameView m_gameView;
        private readonly ContinueAfterFailView m_continueAfterFailView;

		protected readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
		protected readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
		protected readonly LevelsRepo m_levelsRepo = Locator.Resolve<LevelsRepo>();
		protected readonly IAccount m_account = Locator.Resolve<IAccount>();
		protected readonly IConfig m_config = Locator.Resolve<IConfig>();
		protected readonly Ads m_ads = Locator.Resolve<Ads>();
		protected readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
		protected readonly Quests m_quests = Locator.Resolve<Quests>();
        private readonly IAppContext m_context = Locator.Resolve<IAppContext>();

        private AdsModule m_adsModule;
		
		/// <summary>
		/// Ad-readiness flags copied from m_ads when results are shown; the result model reads
		/// them, so they hold that moment's readiness rather than live values.
		/// </summary>
		private readonly Atom<bool> m_gameRewardedAdAvailable;
        private readonly Atom<bool> m_rouletteRewardedAvailable;
		
		protected readonly QuestHelper m_questHelper = new QuestHelper();
		protected readonly PriceHelper m_priceHelper = new PriceHelper();

		/// <summary>
		/// Switched to Results by ShowGameResults and back to Game by OnKnifeReset; OnPause and
		/// OnResume use it to pick the view to hide or show.
		/// </summary>
		protected SceneState m_sceneState = SceneState.Game;

		private readonly OEPFramework.RawNode m_settings;
		private readonly OEPFramework.RawNode m_knivesSettings;

		/// <summary>
		/// Track the active knife and level ids; OnResume reopens the playground when either
		/// reports a change, for example after a different knife was chosen in another screen.
		/// </summary>
		private readonly PropertyTracker<string> m_knifeTracker;
		private readonly PropertyTracker<string> m_levelTracker;
        
        /// <summary>
        /// Set when the continue offer is shown and cleared only by OnGameRestarted, so a second
        /// fail in the same game goes straight to results.
        /// </summary>
        private bool m_isContinueAfterFail = false;
        
        public SinglePlayerGameScene()
        {
	        m_settings = m_config.GetRawNode(Defines.Config.Settings);
	        m_knivesSettings = m_config.GetRawNode(Defines.Config.Knives);

	        m_knifeTracker = new PropertyTracker<string>(() => m_account.activeKnife.value);
	        m_levelTracker = new PropertyTracker<string>(() => m_account.activeLevel.value);
	        
	        m_gameRewardedAdAvailable = Atom.Value(false);
            m_rouletteRewardedAvailable = Atom.Value(false);
	        
	        // CreateGame returns the two behaviours through out parameters; they are set up only
	        // further down, once the game view whose eventsPanel they need exists.
	        var interactor = CreateGame(out var backgroundBehaviour, out var gameViewBehaviour);
	        // Runs before anything below that reads localInteractor or playground.
	        InitializeGame(interactor);
	        
	        m_adsModule = new AdsModule(localInteractor);

	        m_gameView = CreateGameView();
	        m_resultView = CreateGameResultView();
            m_continueAfterFailView = CreateContinueAfterFailView();
	        
	        backgroundBehaviour.Setup(playground.backgroundView, playground.knifeBodyView);
	        // Setup needs m_gameView, so it must stay after CreateGameView.
	        gameViewBehaviour.Setup(m_gameView.eventsPanel);
	        
	        RegisterGameCallbacks();
	        
	        // The knife's preferred mode is set before the first Restart so the round starts in
	        // that mode.
	        localInteractor.game.SetKnifeMode(GameUtils.GetPreferredMode(localInteractor.knifeDef));
	        localInteractor.game.Restart();
	        // Subscribed after the first Restart, so the initial restart does not call
	        // OnGameRestarted; the flag already starts false.
	        localInteractor.game.restarted += OnGameRestarted;
	        // The speed panel opens only when the current knife defines more than one mode; with a
	        // single mode there is nothing to switch to.
	        bool changeSpeedAvailable = playground.interactor.knifeDef.modes.Length > 1;
	        
	        m_gameView.speedsPanel.SetSpeedsOpened(changeSpeedAvailable);
	        m_quests.OnGameStart();
	        
	        m_gameView.Show();
        }

        protected override void OnDrop()
        {
	        // Game events are detached before the views are dropped, so a late knife event cannot
	        // reach a dropped view.
	        UnregisterGameCallbacks();
	        
	        m_gameView.HideAndDrop();
	        m_resultView.HideAndDrop();
            m_continueAfterFailView.HideAndDrop();
	        
	        m_quests.OnGameEnd();

	        base.OnDrop();
        }

        /// <summary>
        /// Returns true only when the mode was actually switched. A mode the knife does not define
        /// shows a toast and returns false; the mode already in use returns false silently.
        /// </summary>
        public bool ChangeSpeed(KnifeMode knifeMode)
        {
	        if (Array.IndexOf(localInteractor.knifeDef.modes, knifeMode) == -1)
	        {
		        Toast(Localization.Localize("TOAST_SPEED_UNAVAILABLE"));
		        return false;
	        }

	        if (localInteractor.knifeMode.value == knifeMode)
		        return false;

	        localInteractor.game.SetKnifeMode(knifeMode);
	        return true;
        }

        /// <summary>
        /// Builds a Game from the knives and settings config and wraps it with the active knife and
        /// level ids and five behaviours. The same input module instance is shared by
        /// InputGameBehaviour and the LocalGameInteractor.
        /// </summary>
        protected virtual ILocalGameInteractor CreateGame(out BackgroundGameBehaviour backgroundBehaviour, out EventViewBehaviour gameViewBehaviour)
		{
			string knifeId = m_account.activeKnife.value;
			string levelId = m_account.activeLevel.value;

			var inputModule = InputModuleFactory.Create(m_settings);

			var game = new Game(m_knivesSettings, m_settings);

			// The background and event-view behaviours are assigned to the out parameters inside
			// the initializer, so the caller gets the very instances the adapter runs.
			ILocalGameBehaviour[] behaviours = 
			{
				new AudioGameBehaviour(),
				new QuestsGameBehaviour(),
				new InputGameBehaviour(inputModule),
				backgroundBehaviour = new BackgroundGameBehaviour(),
				gameViewBehaviour = new EventViewBehaviour(),
			};

			var adapter = new GameAdapter(game, knifeId, levelId, behaviours);
			return  new LocalGameInteractor(adapter, inputModule);
		}

        protected override void OnPause()
        {
	        base.OnPause();

	        switch (m_sceneState)
	        {
		        case SceneState.Game:
			        m_gameView.Hide();
			        break;

		        case SceneState.Results:
			        m_resultView.Hide();
			        break;
	        }
        }

		protected override void OnResume()
		{
			base.OnResume();
			
			switch (m_sceneState)
			{
				case SceneState.Game:
					m_gameView.Show();
					break;
				
				case SceneState.Results:
					m_resultView.Show();
					break;
			}

			// Both trackers are checked, but a change in either reopens the playground.
			if (m_knifeTracker.Changed() || m_levelTracker.Changed())
			{
				router.OpenPlayground();
			}
		}
		
		private GameView CreateGameView()
		{
			var model = CreateGameModel();
			return UIViews.Resolve<GameView, IGameModel>(Defines.UI.Game, model);
		}

		protected virtual GameResultView CreateGameResultView()
		{
			var model = CreateGameResultModel();
			return UIViews.Resolve<GameResultView, IGameResultModel>(Defines.UI.GameResult, model);
		}
        
        protected virtual ContinueAfterFailView CreateContinueAfterFailView()
        {
	        var model = CreateContinueAfterFailModel();
	        return UIViews.Resolve<ContinueAfterFailView, IContinueAfterFailModel>(Defines.UI.ContinueAfterFail, model);
        }

        /// <summary>
        /// Each speed button captures its own mode, so clicking it calls ChangeSpeed with that
        /// mode.
        /// </summary>
        private ISpeedModel CreateSpeedModel(KnifeMode mode)
        {
	        return new GameSpeedModel(this.localInteractor, mode)
	        {
		        onSpeedClick = () => this.ChangeSpeed(mode)
	        };
        }

        /// <summary>
        /// Every Atom.Func here reads interactor, quest or resource state when it is evaluated, so
        /// the view shows current values without being pushed updates.
        /// </summary>
        private IGameModel CreateGameModel()
        {
	        return new GameModel
	        {
		        speedsPanel = new SpeedsPanel(KnifeUtils.AllKnifeModes.Select(mode => CreateSpeedModel(mode)).ToArray(), Atom.Func(()=>localInteractor.knifeState.value == KnifeState.Idle)),
		        score = Atom.Func(() => localInteractor.score.value.ToString()),
		        questPanel = new QuestPanel(
			        Atom.Func(() => m_questHelper.GetQuestLocalizedTitle()),
			        Atom.Func(() => m_questHelper.GetQuestLocalizedDescription()),
			        Atom.Func(() => m_questHelper.GetQuestLocalizedProgress()),
			        Atom.Func(() => m_questHelper.GetQuestProgress01()),
			        Atom.Func(() => m_questHelper.CanClose())
		        ),
		        eventsPanel = new EventsPanel(),

		        pointer = localInteractor.input is IPointerInputModule
			        ? (IGamePointerViewModel)new GamePointerViewModel((IPointerInputModule)localInteractor.input)
			        : new NullGamePointerViewModel(),

		        skillPanel = new SkillPanel(
			        Atom.Func(() => localInteractor.knifeDef.skillIcon != null ? m_resources.LoadSprite(localInteractor.knifeDef.skillIcon) : null),
			        () =>
			        {
				        string title = Localization.Localize("SKILL_POPUP_TITLE");
				        string ok = Localization.Localize("SKILL_POPUP_OK");
				        string message = Localization.Localize(localInteractor.knifeDef.skillTooltip);
				        
				        this.router.Alert(title, message, true, ok, null);
			        }
		        ),

		        onSettingsClick = () =>
		        {
			       router.OpenSettings();
		        },
	        };
        }

        /// <summary>
        /// The result screen's roulette button is enabled when the account can spin, or when a
        /// roulette rewarded ad was ready at the moment results were shown. Best score is the
        /// larger of this round's score and the stored best, for example 14 and 9 give "14".
        /// </summary>
        private IGameResultModel CreateGameResultModel()
        {
	        return new GameResultModel
	        {
		        canSpinRoulette = Atom.Func(() => this.m_account.CanSpin() || m_rouletteRewardedAvailable.value),
				isAdsAvailable = m_gameRewardedAdAvailable,
		        skillAdsIcon = Atom.Func(() => localInteractor.knifeDef.skillAdsIcon != null ? m_resources.LoadSprite(localInteractor.knifeDef.skillAdsIcon) : null),
                bestScore = Atom.Func(()=>Convert.ToString(Mathf.Max(localInteractor.score.value, m_account.bestScore.value))),
		        adsAward = Atom.Func(()=>Localization.Localize("ADS_AWARD_AMOUNT", "num", m_adsModule.adsReward.value)),
				score = Atom.Func(()=> localInteractor.score.value.ToString()),
				
		        questTitle = Atom.Func(() => m_questHelper.GetQuestLocalizedTitle()),
		        questText = Atom.Func(() => m_questHelper.GetQuestLocalizedDescription()),
		        questNumber = Atom.Func(() => m_questHelper.GetQuestLocalizedProgress()),
		        questProgress = Atom.Func(() => m_questHelper.GetQuestProgress01()),
		        questCanClose = Atom.Func(() => m_questHelper.CanClose()),
		        onQuestSkip = ()=>
		        {
			        // Quest skip runs the completion command with TryBuyCompletion set.
			        new CompleteQuestCommand()
				        .SetTryBuyCompletion(true)
				        .Execute();
		        },
		        
		        onCollectionClick = () => router.OpenCollection(1),
		        onRouletteClick = () => router.OpenRoulette(),
		        onMenuClick = () => router.OpenMainMenu(),
		        onPlayClick = () => localInteractor.game.Restart(),
		        onAdsClick = ()=>ShowGameRewardedAd()
	        };
        }
        
        /// <summary>
        /// Shown after a qualifying fail: ShowAds tries the continue ad, while Close ends quest
        /// tracking and falls through to the normal results flow.
        /// </summary>
        private IContinueAfterFailModel CreateContinueAfterFailModel()
        {
	        return new ContinueAfterFailModel
	        {
                bestScore = Atom.Func(() => Mathf.Max(localInteractor.score.value, m_account.bestScore.value)),
		        score = Atom.Func(() => localInteractor.score.value),
                ShowAds = () => ContinueAfterFailForAds(),
                Close = () =>
                {
                    m_quests.OnGameEnd();
                    ShowGameResults();
                },
	        };
        }

        private void RegisterGameCallbacks()
        {
	        localInteractor.game.knifeReset += this.OnKnifeReset;
	        localInteractor.game.knifeThrowing += this.OnKnifeThrowing;
	        localInteractor.game.knifeThrowSuccess += this.OnKnifeThrowSuccess;
	        localInteractor.game.knifeThrowFail += this.OnKnifeThrowFail;
        }

        private void UnregisterGameCallbacks()
        {
	        localInteractor.game.knifeReset -= this.OnKnifeReset;
	        localInteractor.game.knifeThrowing -= this.OnKnifeThrowing;
	        localInteractor.game.knifeThrowSuccess -= this.OnKnifeThrowSuccess;
	        localInteractor.game.knifeThrowFail -= this.OnKnifeThrowFail;
        }

        /// <summary>
        /// Returns the scene to Game state and restarts quest and ad tracking before the game UI is
        /// shown again.
        /// </summary>
        protected virtual void OnKnifeReset()
        {
	        m_sceneState = SceneState.Game;
	        
	        m_quests.OnGameStart();
	        m_ads.OnGameStarted();
	        ShowGameUI();
        }

        
        private void OnGameRestarted()
        {
	        m_isContinueAfterFail = false;
        }
        
        /// <summary>
        /// Hides both overlay views before showing the game view, so returning from results or from
        /// the continue offer leaves only the game UI visible.
        /// </summary>
        protected virtual void ShowGameUI()
        {
	        m_resultView.Hide();
            m_continueAfterFailView.Hide();
	        
	        m_gameView.Show();

	        if (m_ads.IsGameRewardedReady)
				m_ads.ViewGameRewarded();
		}
        
        /// <summary>
        /// Locks the speed panel once a throw starts; it is reopened elsewhere.
        /// </summary>
        protected virtual void OnKnifeThrowing()
        {
	        m_gameView.speedsPanel.SetSpeedsOpened(false);
        }
        
        /// <summary>
        /// The one-second delay lets the failed throw play out before any overlay appears. A score
        /// above 10 on the first fail shows the continue offer: a score of 11 shows it, while a
        /// score of 10, or a second fail after continuing, goes to results.
        /// </summary>
        protected virtual void OnKnifeThrowFail(FailInfo failInfo)
        {
	        Future.Delayed(1f)
	        .Then(()=>
	        {
		        if (localInteractor.game.score > 10 && m_isContinueAfterFail == false)
		        {
			        m_isContinueAfterFail = true;
                    m_continueAfterFailView.Show();
		        }
		        else
		        {
                    ShowGameResults();
		        }
	        });
        }
        
        /// <summary>
        /// Skill gold is animated from the skill panel but granted together with the other gold.
        /// For example flips 3, perfect 2 and extraStep 0 give earnedAmount 5, and with skillGold 4
        /// one award of 9 is granted.
        /// </summary>
        protected virtual void OnKnifeThrowSuccess(ThrowInfo info)
        {
	        if (info.skill != SkillType.None)
	        {
		        m_gameView.skillPanel.OnSkillUsed();
	        }

	        if (info.skillGold > 0)
	        {
		        SimulateCurrency("gold", info.skillGold, m_gameView.skillPanel.skillWorldPosition);
	        }
	        
	        int earnedAmount = info.flipsGold + info.perfectGold + info.extraStepGold;

            var command = new GrantAwardCommand(AwardDef.NewGoldAward(earnedAmount + info.skillGold));
	        m_context.ExecuteCommand(command);
            
	        // Both the overall best and the best for the current knife mode only ever grow; each
	        // compares against this round's matching score.
	        m_account.bestScore.value = Math.Max(m_account.bestScore.value, localInteractor.score.value);
	        
	        var bestScoreOnCurrentMode = m_account.BestScoreByKnifeMode(localInteractor.knifeMode.value);
	        bestScoreOnCurrentMode.value = Math.Max(bestScoreOnCurrentMode.value, localInteractor.scoreOnCurrentMode.value);
        }

        /// <summary>
        /// The scene state switches to Results right away, before the asynchronous chain, so a
        /// pause during the chain hides the result view rather than the game view. The returned
        /// future completes when the result view's Show future does.
        /// </summary>
        protected virtual Future ShowGameResults(bool showInterstitial = true)
        {
	        m_quests.OnGameEnd();
			m_sceneState = SceneState.Results;
			
			return Future.Value()
			    .Then(() =>
			    {
				    m_gameView.Hide();
				    
				    m_ads.CheckBanner();
				    m_ads.OnGameDefeat();
				    
				    m_adsModule.NextAdsReward();

				    // Snapshot of ad readiness that the result view's ad and roulette buttons
				    // read.
				    m_gameRewardedAdAvailable.value = m_ads.IsGameRewardedReady;
				    m_rouletteRewardedAvailable.value = m_ads.IsRouletteRewardedReady;
			    })
			    .Then(() =>
			    {
				    // A quest is completed only when one exists and is unlocked; otherwise this
				    // step passes through at once.
				    if (m_quests.currentQuest == null || !m_quests.currentQuest.unlocked)
					    return Future.Value();

				    return new CompleteQuestCommand().Execute();
				})
                .Then(() =>
                {
					// The interstitial is skipped when the caller asks for no interstitial (the
					// failed continue-ad path) or none is ready.
					if (!showInterstitial || !m_ads.IsGameInterstitialReady)
						return Future.Value();

					return Future.Value()
						.Then(() => m_ads.ShowGameInterstitial())
						.Then(() => m_analytics.WatchInterstitialAdGame());
				})
                .Then(()=>
                {
                    return m_resultView.Show();
                });
        }
        
        /// <summary>
        /// After the continue ad succeeds, the knife is restarted and the current game goes on. If
        /// the ad fails, results are shown without an interstitial and the error is rethrown so the
        /// caller's future still fails.
        /// </summary>
        private Future ContinueAfterFailForAds()
        {
            return Future.Value()
                .Then(() => m_ads.ShowContinueAfterFailRewarded())
                .Then(() =>
                {
                    m_analytics.WatchGameContinueAfterFail();
                    localInteractor.game.RestartKnife();
                })
                .Catch(ex =>
                {
                    ShowGameResults(false);
                    throw ex;
                });
        }
        
        /// <summary>
        /// Does nothing unless a game rewarded ad is ready. The availability flag is cleared before
        /// the ad plays, so the result screen's ad button cannot start a second one.
        /// </summary>
        private void ShowGameRewardedAd()
        {
	        if (!m_ads.IsGameRewardedReady)
		        return;

			m_gameRewardedAdAvailable.value = false;
			
	        m_adsModule.ShowGameRewardedAd((amount, skill) =>
	        {
		        if (skill)
		        {
			        m_resultView.OnSkillUsed();
		        }

				// Skill rewards animate from the skill ad point and plain rewards from the ads
				// point; both show the granted amount as gold.
				Vector2 worldPosition = skill ? m_resultView.skillAdsPoint : m_resultView.adsPoint;
	            
		        SimulateCurrency("gold", amount, worldPosition);
	        })
			.CatchCancel();
        }

        protected override void Update()
        {
	        base.Update();
        }

		/// <summary>
		/// These two states are the only ones, and both OnPause and OnResume switch over each of
		/// them.
		/// </summary>
		protected enum SceneState
		{
			Game,
			Results
		}
	}
}
