/*
 * Decides whether each ad placement may be shown and shows it. Each placement name maps to a rule
 * list built from AdsDef and held in an AdsEngine. Those rules read variables registered here as
 * live getters over stats, tutorial, account and a local loss counter. A placement is ready when
 * the ad service has an ad available, the shared cache rules pass and the placement's own rules
 * pass. Interstitials are also blocked once the account has purchases. Each Show method re-checks
 * readiness inside its Future.Run delegate and then calls UseActions before showing. Interval
 * timestamps and restart offsets therefore change only when a show is actually requested.
 */
using Assets.game.model.ads;
using CodeWriter.Logging;
using UnityEngine;
using CodeWriter.Ads;
using CodeWriter.Async;
using CodeWriter.Unity;
using Future = CodeWriter.Async.Future;
using Assets.game.logic.account;
using Assets.game.logic.tutorial;
using Assets.game.logic.stats;

namespace Assets.game.logic.ads
{
	public class Ads
	{
		/// <summary>
		/// Placement keys used with the engine. Each one must be registered in the constructor, or
		/// CheckActions and UseActions throw ArgumentOutOfRangeException for it.
		/// </summary>
		private static class ACTIONS
		{
			public const string BANNER = "banner";

			public static class INTERSTITIAL
			{
				public const string GAME = "game_interstitial";
				public const string START_VIDEO = "startVideo";
			}

			public static class REWARDED
			{
				public const string GAME = "game_rewarded";
				public const string ROULETTE = "roulette_rewarded";
				public const string COLLECTION = "collection_rewarded";
				public const string ADSTIMEBONUS = "adsTimeBonus_rewarded";
				public const string CONTINUE_AFTER_FAIL = "continue_after_fail";
				public const string SKIP_QUEST = "skip_quest";
			}

			/// <summary>
			/// Rule sets that gate preloading. They are also ANDed into every readiness check of
			/// their ad kind.
			/// </summary>
			public static class __CACHE__
			{
				public const string REWARDED = "__cache__rewarded";
				public const string INTERSTITIAL = "__cache__interstitial";
			}
		}

		private readonly AdsDef m_def;
		private readonly IAdsService m_adsService = Locator.Resolve<IAdsService>();
		private readonly IAccount m_account = Locator.Resolve<IAccount>();
		private readonly Stats m_stats = Locator.Resolve<Stats>();
		private readonly Tutorial m_tutorial = Locator.Resolve<Tutorial>();
		private readonly AdsEngine m_engine = new AdsEngine();
		/// <summary>
		/// Held only in memory, so the game_losses variable counts losses since this object was
		/// created.
		/// </summary>
		private int m_gameLosses;
		
		public Ads(AdsDef def)
		{
			m_def = def;

			// Getters are evaluated each time a compare rule checks them, so rules always see
			// current values rather than values from construction time.
			m_engine.RegisterVariable("sessions_count", () => m_stats.sessionsCount);
			m_engine.RegisterVariable("sessions_length_minutes", () => (int)m_stats.totalSessionsTimeSpan.TotalMinutes);
			m_engine.RegisterVariable("current_session_seconds", () => (int)m_stats.currentSessionTimeSpan.TotalSeconds);
			m_engine.RegisterVariable("tutorial_completed", () => m_tutorial.Get(Defines.Tutorial.Game).completed ? 1 : 0);
			m_engine.RegisterVariable("game_losses", () => m_gameLosses);
			m_engine.RegisterVariable("roulette_gold_fee", () => m_account.spinGoldFee.value);

			// Registering the same key twice makes the engine's Dictionary.Add throw.
			m_engine.RegisterActions(ACTIONS.BANNER, def.banner);
			m_engine.RegisterActions(ACTIONS.INTERSTITIAL.GAME, def.gameInterstitial);
			m_engine.RegisterActions(ACTIONS.INTERSTITIAL.START_VIDEO, def.startVideoInterstitial);
			m_engine.RegisterActions(ACTIONS.REWARDED.GAME, def.gameRewarded);
			m_engine.RegisterActions(ACTIONS.REWARDED.ROULETTE, def.rouletteRewarded);
			m_engine.RegisterActions(ACTIONS.REWARDED.COLLECTION, def.collectionRewarded);
			m_engine.RegisterActions(ACTIONS.REWARDED.ADSTIMEBONUS, def.dailybonusRewarded);
			m_engine.RegisterActions(ACTIONS.REWARDED.SKIP_QUEST, def.skipQuestRewarded);
			m_engine.RegisterActions(ACTIONS.REWARDED.CONTINUE_AFTER_FAIL, def.continueAfterFailRewarded);
			m_engine.RegisterActions(ACTIONS.__CACHE__.INTERSTITIAL, def.cacheInterstitial);
			m_engine.RegisterActions(ACTIONS.__CACHE__.REWARDED, def.cacheRewarded);
		}

		/// <summary>
		/// The checks run left to right and stop at the first false one. Engine rules and their
		/// debug logs are only evaluated when the service reports an ad available.
		/// </summary>
		public bool IsGameRewardedReady => m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.__CACHE__.REWARDED) && m_engine.CheckActions(ACTIONS.REWARDED.GAME);
		/// <summary>
		/// Needs only the cache rules, with no placement rule set. ShowGameDoubleRewarded also
		/// never calls UseActions, so this path never advances any rule.
		/// </summary>
		public bool IsGameDoubleRewardedReady => m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.__CACHE__.REWARDED);
		public bool IsRouletteRewardedReady => m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.__CACHE__.REWARDED) && m_engine.CheckActions(ACTIONS.REWARDED.ROULETTE);
		/// <summary>
		/// A player with purchases never gets an interstitial through this check, whatever the
		/// rules say.
		/// </summary>
		public bool IsGameInterstitialReady => !m_account.hasPurchases.value && m_adsService.isInterstitialAdAvailable && m_engine.CheckActions(ACTIONS.__CACHE__.INTERSTITIAL) && m_engine.CheckActions(ACTIONS.INTERSTITIAL.GAME);
		public bool IsStartVideoInterstitialReady => !m_account.hasPurchases.value && m_adsService.isInterstitialAdAvailable && m_engine.CheckActions(ACTIONS.__CACHE__.INTERSTITIAL) && m_engine.CheckActions(ACTIONS.INTERSTITIAL.START_VIDEO);
		public bool IsSkipQuestRewardedReady => m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.__CACHE__.REWARDED) && m_engine.CheckActions(ACTIONS.REWARDED.SKIP_QUEST);
		public bool IsContinueAfterFailRewardedReady => m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.__CACHE__.REWARDED) && m_engine.CheckActions(ACTIONS.REWARDED.CONTINUE_AFTER_FAIL);
		public bool IsCollectionRewardedReady => m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.__CACHE__.REWARDED) && m_engine.CheckActions(ACTIONS.REWARDED.COLLECTION);
		public bool IsAdsTimeBonusRewardedReady => m_adsService.isRewardedAdAvailable && m_engine.CheckActions(ACTIONS.__CACHE__.REWARDED) && m_engine.CheckActions(ACTIONS.REWARDED.ADSTIMEBONUS);
		public bool IsRewardedAdLoading => m_adsService.isRewardedAdLoading;

		/// <summary>
		/// Unity's integer Random.Range excludes the upper bound, so each award entry is equally
		/// likely.
		/// </summary>
		public int GetNextGameRewardedAdsReward()
		{
			return m_def.gameRewarded.award[Random.Range(0, m_def.gameRewarded.award.Length)];
		}

		/// <summary>
		/// Preloading is requested only while the interstitial cache rules allow it.
		/// </summary>
		public void CacheInterstitial()
		{
			if (m_engine.CheckActions(ACTIONS.__CACHE__.INTERSTITIAL))
			{
				m_adsService.CacheInterstitial();
			}
		}

		private static readonly ILog m_log = LogManager.GetLogger(typeof(Ads));

		/// <summary>
		/// Starting a game is the point where the next interstitial gets preloaded.
		/// </summary>
		public void OnGameStarted()
		{
			CacheInterstitial();
		}

		/// <summary>
		/// Feeds the game_losses variable, so compare rules on it can react to the next check.
		/// </summary>
		public void OnGameDefeat()
		{
			m_gameLosses++;
		}

		/// <summary>
		/// Passes true where CheckBanner passes false when it hides the banner.
		/// </summary>
		public void ForceHideBanner()
		{
			m_adsService.HideBanner(true);
		}

		/// <summary>
		/// Also preloads a rewarded ad when the cache rules allow it. The banner is shown only for
		/// accounts without purchases whose banner rules pass, and hidden otherwise.
		/// </summary>
		public void CheckBanner()
		{
			if (m_engine.CheckActions(ACTIONS.__CACHE__.REWARDED))
			{
				m_adsService.CacheRewarded();
			}

			if (!m_account.hasPurchases.value && m_engine.CheckActions(ACTIONS.BANNER))
			{
				m_adsService.ShowBanner();
			}
			else
			{
				m_adsService.HideBanner(false);
			}
		}

		/// <summary>
		/// Runs OnView on the game rewarded rules. Among the shown actions, only a compare rule
		/// with afterUse "restart" reacts, by resetting its offset.
		/// </summary>
		public void ViewGameRewarded()
		{
			m_engine.ViewActions(ACTIONS.REWARDED.GAME);
		}

		/// <summary>
		/// The readiness check and UseActions run inside the delegate. A refused show throws before
		/// any rule state changes.
		/// </summary>
		public Future ShowGameInterstitial()
		{
			return Future.Run(() =>
			{
				if (!IsGameInterstitialReady)
				{
					// Interstitial refusals always report not loading. Rewarded refusals pass
					// IsRewardedAdLoading so callers can tell a pending load apart.
					throw new AdsNotAvailableException("GameInterstitial", false);
				}

				m_log.Debug("ShowGameInterstitialAd");
				m_engine.UseActions(ACTIONS.INTERSTITIAL.GAME);

				return m_adsService.ShowInterstitialAd();
			});
		}

		public Future ShowCollectionRewarded()
		{
			return Future.Run(() =>
			{
				if (!IsCollectionRewardedReady)
				{
					throw new AdsNotAvailableException("CollectionRewarded", IsRewardedAdLoading);
				}

				m_log.Debug("ShowCollectionRewarded");
				m_engine.UseActions(ACTIONS.REWARDED.COLLECTION);

				return m_adsService.ShowRewardedAd();
			});
		}

		public Future ShowAdsTimeBonusRewarded()
		{
			return Future.Run(() =>
			{
				if (!IsAdsTimeBonusRewardedReady)
				{
					throw new AdsNotAvailableException("AdsTimeBonusRewarded", IsRewardedAdLoading);
				}

				m_log.Debug("ShowDailyBonusRewarded");
				m_engine.UseActions(ACTIONS.REWARDED.ADSTIMEBONUS);

				return m_adsService.ShowRewardedAd();
			});
		}

		/// <summary>
		/// Skips UseActions, unlike the other Show methods, so interval and restart rules are not
		/// updated by this ad.
		/// </summary>
		public Future ShowGameDoubleRewarded()
		{
			return Future.Run(() =>
			{
				if (!IsGameDoubleRewardedReady)
				{
					throw new AdsNotAvailableException("GameDoubleRewarded", IsRewardedAdLoading);
				}

				m_log.Debug("ShowGameDoubleRewarded");

				return m_adsService.ShowRewardedAd();
			});
		}

		public Future ShowGameRewarded()
		{
			return Future.Run(() =>
			{
				if (!IsGameRewardedReady)
				{
					throw new AdsNotAvailableException("GameRewarded", IsRewardedAdLoading);
				}

				m_log.Debug("ShowGameRewarded");
				m_engine.UseActions(ACTIONS.REWARDED.GAME);

				return m_adsService.ShowRewardedAd();
			});
		}

		public Future ShowRouletteRewarded()
		{
			return Future.Run(() =>
			{
				if (!IsRouletteRewardedReady)
				{
					throw new AdsNotAvailableException("RouletteRewarded", IsRewardedAdLoading);
				}

				m_log.Debug("ShowRouletteRewarded");
				m_engine.UseActions(ACTIONS.REWARDED.ROULETTE);

				return m_adsService.ShowRewardedAd();
			});
		}

		public Future ShowStartVideoInterstitial()
		{
			return Future.Run(() =>
			{
				if (!IsStartVideoInterstitialReady)
				{
					throw new AdsNotAvailableException("ShowStartVideo", false);
				}
				
				m_log.Debug("ShowStartVideoInterstitial");
				m_engine.UseActions(ACTIONS.INTERSTITIAL.START_VIDEO);

				return m_adsService.ShowInterstitialAd();
			});
		}

		public Future ShowSkipQuestRewarded()
		{
			return Future.Run(() =>
			{
				if (!IsSkipQuestRewardedReady)
				{
					throw new AdsNotAvailableException("ShowSkipQuest", IsRewardedAdLoading);
				}

				m_log.Debug("ShowSkipQuestRewarded");
				m_engine.UseActions(ACTIONS.REWARDED.SKIP_QUEST);

				return m_adsService.ShowRewardedAd();
			});
		}

		public Future ShowContinueAfterFailRewarded()
		{
			return Future.Run(() =>
			{
				if (!IsContinueAfterFailRewardedReady)
				{
					throw new AdsNotAvailableException("ShowContinueAfterFail", IsRewardedAdLoading);
				}

				m_log.Debug("ShowContinueAfterFailRewarded");
				m_engine.UseActions(ACTIONS.REWARDED.CONTINUE_AFTER_FAIL);

				return m_adsService.ShowRewardedAd();
			});
		}
	}
}
