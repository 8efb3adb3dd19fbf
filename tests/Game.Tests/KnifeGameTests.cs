using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.game;
using Assets.game.app;
using Assets.game.commands;
using Assets.game.logic.ads;
using Assets.game.logic.ads.actions;
using Assets.game.logic.playground.common;
using Assets.game.logic.tutorial;
using Assets.game.model.knife;
using Assets.game.scenes.game.singlePlayer.single;
using Assets.game.views;
using Assets.game.views.collection;
using Assets.game.views.ContinueAfterFail;
using Assets.game.views.game;
using Assets.game.views.gameResult;
using Assets.game.views.mainMenu;
using Assets.game.views.questCompleted;
using Assets.game.views.questNext;
using Assets.game.views.rateUs;
using Assets.game.views.roulette;
using Assets.game.views.settings;
using Assets.game.views.storeGrab;
using Assets.game.views.tutorialMask;
using CodeWriter.Ads;
using CodeWriter.Async;
using CodeWriter.Quests;
using CodeWriter.Storage;
using CodeWriter.Unity;
using UnityEngine;
using Xunit;
using static BootedGame;

namespace Game.Tests
{
    // The knife-flip game's jobs, played from the main menu's play button with swipes on the stand-in touchscreen.
    // A swipe up by dy pixels in 0.2 s gives the force dy/200 (settings.json: forces 0.2..1 map to flights of 0.6..2 s);
    // knife01 starts in Normal (540°/s) and also has Slow (360°/s).
    [Collection("game")]
    public class KnifeGameTests
    {
        /// <summary>
        /// Flight is 0.6 + (force − 0.2) × 1.75 s. For example, 48 gives force 0.24, 0.67 s, × 540
        /// ≈ 362°; 100 gives 0.5 and 1.125 s; 86 gives 0.43 and about 1.0 s.
        /// </summary>
        private const int Perfect = 48;      // 0.67 s in Normal: 362°
        private const int Good = 51;         // 376°: lands, not perfect
        private const int SoClose = 56;      // 400°: falls, 40° off
        private const int Miss = 100;        // 608° in Normal, 405° in Slow: falls
        private const int PerfectSlow = 86;  // 1 s in Slow: 361°

        private readonly BootedGame m_game;

        public KnifeGameTests(BootedGame game)
        {
            m_game = game;
        }

        // the round's scene, also while a popup is pushed over it
        private static SinglePlayerGameScene s_scene;
        /// <summary>
        /// While a popup scene is active this falls back to the last round's scene, so the round
        /// stays reachable. Play clears it so an earlier round's scene is never used.
        /// </summary>
        private static SinglePlayerGameScene scene => s_scene = router.activeScene as SinglePlayerGameScene ?? s_scene;

        private static void Until(Func<bool> condition, string what, float seconds = 5f)
        {
            Assert.True(UnityPlayer.RunUntil(condition, seconds), what);
        }

        // from the main menu's play button to a knife01 ready to throw in Normal; unless asked for, the speed tutorial
        // is played through first (one round in Slow), as a new player would
        private GameView Play(bool speedTutorial = false)
        {
            MainMenuView menu = m_game.ToMainMenu();
            s_scene = null;
            // Activated on every call, so each round plays knife01 whatever an earlier test
            // activated.
            Locator.Resolve<IAppContext>().ExecuteCommand(new ActivateKnifeCommand("knife01"));
            if (speedTutorial)
            {
                // nothing in the game un-does a tutorial
                Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage).SetInt("Tutor." + Defines.Tutorial.GameSpeed, 0);
            }
            Click(menu, "playButton");
            // Idle is the ready state; waiting for it also waits out the scene switch.
            Until(() => scene != null && scene.localInteractor.knifeState.value == KnifeState.Idle,
                $"no knife to throw in {router.activeScene} ({scene?.localInteractor.knifeState.value})");
            if (!speedTutorial && scene is TutorialSpeedSinglePlayerGameScene)
            {
                WaitFor<TutorialMaskView>()._button.onClick.Invoke(); // the mask is over Slow
                Throw(Miss);
                Click(Results(), "backButton");
                // Playing the tutorial round through completes it, so the second call reaches the
                // plain scene, as SpeedTutorialShowsTheOtherSpeedForOneRound checks.
                return Play();
            }
            // a fresh quest, as the game gives the next one (Quests.NextQuest): none of this round's play may complete it
            Locator.Resolve<Assets.game.logic.quests.Quests>().currentQuest?.Reset();
            return Shown<GameView>("m_gameView");
        }

        // a swipe up by dy pixels, then frames until the knife is down
        private static void Throw(int dy)
        {
            var thrown = false;
            Action watch = () => thrown = true;
            ILocalGame game = scene.localInteractor.game;
            // The handler is subscribed before the swipe. The state is not Flying before the throw
            // either, so without the flag the wait would pass at once.
            game.knifeThrowing += watch;
            Swipe(new Vector3(540, 600), new Vector3(540, 600 + dy));
            Until(() => thrown && game.knifeState != KnifeState.Flying, "the knife did not fly and land");
            // Removed so handlers do not pile up on a game that lives across throws.
            game.knifeThrowing -= watch;
        }

        private static void ClickSpeed(GameView view, KnifeMode mode)
        {
            // The panel's views are indexed by the mode's value minus one.
            view.speedsPanel.m_speedViews[(int)mode - 1].m_button.onClick.Invoke();
            // Two frames let the click reach the interactor before the caller checks.
            UnityPlayer.RunFrames(2);
        }

        // the scene's own view, once shown (views of dropped scenes may linger in the hierarchy)
        private static T Own<T>(string field) where T : MonoBehaviour =>
            (T)typeof(SinglePlayerGameScene).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);

        private static T Shown<T>(string field, float seconds = 5f) where T : MonoBehaviour
        {
            T view = Own<T>(field);
            Until(() => IsVisible((IView)view), typeof(T).Name + " did not show", seconds);
            return view;
        }

        // the round's results, through the quest screens a completed quest puts before them (grabbing their awards)
        private static GameResultView Results()
        {
            GameResultView results = Own<GameResultView>("m_resultView");
            Until(() =>
            {
                // Each poll clears whichever quest popup is up, so any number of them, in any
                // order, ends at the results.
                if (Visible<StoreGrabView>() is StoreGrabView grab) Click(grab, "grabButton");
                if (Visible<RateUsView>() is RateUsView rateUs) Click(rateUs, "cancelButton");
                return IsVisible(results);
            }, "GameResultView did not show", 10f);
            return results;
        }

        private static void Score(GameView view, string score)
        {
            Until(() => view.m_score.text == score, $"the game view shows {view.m_score.text} (active: {view.gameObject.activeSelf}), expected {score}");
        }

        [Fact]
        public void SinglePlayerRoundScoresGrantsGoldAndEndsOnAFail()
        {
            GameView view = Play();
            int gold = account.gold.value, best = account.bestScore.value;

            Throw(Perfect);
            Score(view, "2");
            Until(() => account.gold.value == gold + 3, "1 gold for the flip and 2 for a perfect one");
            // The best score is the higher of the old best and this round's score.
            Assert.Equal(Math.Max(best, 2), account.bestScore.value);

            // the settings opened over the round hide it until they close
            Click(view, "settingsButton");
            WaitFor<SettingsView>();
            Until(() => !IsVisible(view), "the game hides under the settings");
            // Escape closes the settings.
            Input.SimulateKey(KeyCode.Escape);
            Until(() => IsVisible(view) && Visible<SettingsView>() == null, "the game shows again");

            Throw(Miss);
            GameResultView results = Results();
            Until(() => !IsVisible(view), "the game hides");
            Assert.Equal(("2", Math.Max(best, 2).ToString()), (results.m_score.text, results.m_bestScore.text));
            Assert.Equal(gold + 3, account.gold.value);

            Click(results, "replayButton");
            Until(() => IsVisible(view) && !IsVisible(results), "play again shows the game");
            // Replay starts a fresh round at 0.
            Score(view, "0");
            Throw(Perfect);
            Score(view, "2");

            Throw(Miss);
            Click(Results(), "backButton");
            WaitFor<MainMenuView>();
        }

        [Fact]
        public void SpeedsPanelChangesTheSpinAndToastsALockedSpeed()
        {
            GameView view = Play();
            var toasts = new List<string>();
            var currencies = Visible<Assets.game.views.currencies.CurrenciesView>();
            currencies.m_onToast.AddListener(toasts.Add);
            try
            {
                ClickSpeed(view, KnifeMode.Fast); // Fast: knife01 lacks it
                // A locked speed only toasts and leaves the mode as it was.
                Assert.Equal(new[] { L("TOAST_SPEED_UNAVAILABLE") }, toasts);
                Assert.Equal(KnifeMode.Normal, scene.localInteractor.knifeMode.value);

                ClickSpeed(view, KnifeMode.Slow);
                Assert.Equal(KnifeMode.Slow, scene.localInteractor.knifeMode.value);
                int slowBest = account.BestScoreByKnifeMode(KnifeMode.Slow).value;
                // 0.67 s at 360°/s is about 241°, far from upright.
                Throw(Perfect); // too short a flight for the slower spin
                Results();
                Click(Results(), "replayButton");
                Until(() => scene.localInteractor.knifeState.value == KnifeState.Idle, "replay");
                Throw(PerfectSlow);
                Score(view, "2");
                // Slow keeps its own best score.
                Assert.Equal(Math.Max(slowBest, 2), account.BestScoreByKnifeMode(KnifeMode.Slow).value);
                // Only the Fast click toasted.
                Assert.Single(toasts);
            }
            finally
            {
                // Removed in finally, so a failed assert does not leave the listener on the view.
                currencies.m_onToast.RemoveListener(toasts.Add);
            }
        }

        // 2 + 3 + 1 + 2 + 3: perfect rows add up (no row of three, no tenth flip: no quest completes)
        private static void Over10()
        {
            foreach (int dy in new[] { Perfect, Perfect, Good, Perfect, Perfect })
            {
                Throw(dy);
            }
        }

        [Fact]
        public void ContinueAfterFailKeepsTheScoreOnce()
        {
            GameView view = Play();
            Over10();
            Score(view, "11");

            Throw(Miss);
            // The first fail offers to continue instead of showing the results.
            ContinueAfterFailView offer = Shown<ContinueAfterFailView>("m_continueAfterFailView");
            Assert.False(IsVisible(Own<GameResultView>("m_resultView")));
            Click(offer, "adsButton");
            Until(() => scene.localInteractor.knifeState.value == KnifeState.Idle, "the rewarded ad restarts the knife");
            Until(() => IsVisible(view) && !IsVisible(offer), "the game again");
            // The continued round keeps 11 and then adds 2 for a perfect.
            Score(view, "11");
            Throw(Perfect);
            Score(view, "13");

            Throw(Miss); // continued once already: straight to the results
            GameResultView results = Results();
            Assert.False(IsVisible(offer));
            Assert.Equal("13", results.m_score.text);
        }

        [Fact]
        public void ContinueOfferClosesItselfIntoTheResults()
        {
            Play();
            Over10();
            Throw(Miss);
            ContinueAfterFailView offer = Shown<ContinueAfterFailView>("m_continueAfterFailView");
            Assert.Equal("11", offer.GetComponentsInChildren<TMPro.TMP_Text>(true).First(t => t.name == "score").text);
            Assert.Equal("11", Results().m_score.text); // the 3 s countdown ran out
            Until(() => !IsVisible(offer), "the offer hides");
        }

        [Fact]
        public void ResultsPayTheRewardedAdAndOpenRouletteAndCollection()
        {
            Play();
            Throw(Perfect);
            Throw(Miss);
            GameResultView results = Results();
            Assert.True(results.m_adsButton.gameObject.activeSelf, "a rewarded ad is ready");
            int gold = account.gold.value;
            Click(results, "adsButton");
            Until(() => account.gold.value != gold, "the ad pays");
            int reward = account.gold.value - gold;
            Assert.Contains(reward, new[] { 20, 30, 50 }); // ads.json game_rewarded
            // Once the ad has paid, the button hides.
            Assert.False(results.m_adsButton.gameObject.activeSelf);
            // the next ad is cached by then: it doubles the reward, shown as an award to grab
            Click(WaitFor<Assets.game.views.alertBox.AlertBoxView>(), "positioveButton");
            Click(WaitFor<StoreGrabView>(), "grabButton");
            // The grab adds the same reward again.
            Until(() => account.gold.value == gold + 2 * reward && Visible<StoreGrabView>() == null, "the double reward");

            Click(results, "rouletteButton");
            WaitFor<RouletteView>();
            Until(() => !IsVisible(results), "the results hide under the roulette");
            // Straight back to the menu, without closing the roulette.
            m_game.ToMainMenu();
            Play();
            Throw(Miss);
            Click(Results(), "collectionButton");
            WaitFor<CollectionView>();
        }

        [Fact]
        public void GameInterstitialComesAfterThreeLossesThenWaitsItsInterval()
        {
            IAdsService ads = Locator.Resolve<IAdsService>();
            // no game interstitial shown in the last 2 minutes, as on a fresh install
            var engine = typeof(Ads).GetField("m_engine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Locator.Resolve<Ads>());
            var actions = (Dictionary<string, IAction[]>)typeof(AdsEngine).GetField("m_actions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(engine);
            // A single DateTime.MinValue makes the last game interstitial look long ago, so its
            // interval is over.
            typeof(IntervalMinutesAction).GetField("m_times", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(actions["game_interstitial"].OfType<IntervalMinutesAction>().Single(), new[] { DateTime.MinValue });
            Play();
            int shown = 0;
            for (int loss = 0; loss < 3; loss++)
            {
                // The ad must be cached before each throw, or a missing ad would count the same as
                // a shown one below.
                Until(() => ads.isInterstitialAdAvailable, "the interstitial is cached as the game starts");
                Throw(Miss);
                GameResultView results = Results();
                // A shown interstitial is used up, so it no longer reads as available right after
                // the results.
                shown += ads.isInterstitialAdAvailable ? 0 : 1;
                Click(results, "replayButton");
            }
            // three losses or more since the last one; one interstitial per 2 minutes
            Assert.Equal(1, shown);
            Assert.True(Locator.Resolve<IStorage>().HasKey("ads.gi"));
        }

        [Fact]
        public void SpeedTutorialShowsTheOtherSpeedForOneRound()
        {
            Play(speedTutorial: true);
            Assert.IsType<TutorialSpeedSinglePlayerGameScene>(scene);
            WaitFor<TutorialMaskView>()._button.onClick.Invoke(); // the mask is over Slow
            Assert.Equal(KnifeMode.Slow, scene.localInteractor.knifeMode.value);
            Throw(Miss);
            GameResultView results = Results();
            Assert.True(Locator.Resolve<Tutorial>().Get(Defines.Tutorial.GameSpeed).completed);

            Click(results, "backButton");
            Click(WaitFor<MainMenuView>(), "playButton");
            Until(() => router.activeScene is SinglePlayerGameScene, "play");
            // The exact type is checked, because an is-check would also accept the tutorial scene,
            // which is a subclass.
            Assert.Equal(typeof(SinglePlayerGameScene), scene.GetType());

            // the mask left untaken: the round is lost in Normal and left, and no speed is picked for the player
            Play(speedTutorial: true);
            // Kept because the scene property moves on once the round ends.
            SinglePlayerGameScene untaken = scene;
            WaitFor<TutorialMaskView>();
            Throw(Miss);
            Click(Results(), "backButton");
            WaitFor<MainMenuView>();
            // Leaving the mask untaken leaves the mode at Normal.
            Assert.Equal(KnifeMode.Normal, untaken.localInteractor.knifeMode.value);
        }

        [Fact]
        public void PlayDrivesTheQuestsProgress()
        {
            IList<Quest> quests = Locator.Resolve<QuestSystem>().quests;
            Quest Q(string key) => quests.First(q => q.settings.key == key);
            Play();
            foreach (var key in new[] { "q3", "q4", "q6" })
            {
                Q(key).Reset();
            }

            Throw(Perfect);
            // After one perfect, q3 counts 1 perfect flip and q4 counts a score of 2.
            Assert.Equal((1, 2), (Q("q3").value, Q("q4").value)); // perfect flips, score
            Throw(Good);
            Assert.Equal((0, 3), (Q("q3").value, Q("q4").value)); // the perfect row ended
            Throw(SoClose);
            Assert.Equal((1, 0), (Q("q6").value, Q("q4").value)); // a so-close loss; the game's score ended
            Click(Results(), "replayButton");
            Throw(Miss);
            // 608° is 112° off upright, too far to be so close, so q6 stays at 1.
            Assert.Equal(1, Q("q6").value);
        }

        [Fact]
        public void QuestCompletedInPlayGrantsItsAwardsThenShowsTheNextQuest()
        {
            var quests = Locator.Resolve<Assets.game.logic.quests.Quests>();
            TMPro.TMP_Text progress = Play().m_questPanelView.m_num;
            // the player is on quest 3, three perfect flips in a row (quests.json: it also awards level02)
            ((Atom<int>)typeof(Assets.game.logic.quests.Quests).GetField("m_currentIndex", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(quests)).value = 2;
            quests.currentQuest.Reset();
            // Two frames let the quest panel redraw after the reset.
            UnityPlayer.RunFrames(2);
            Assert.Equal(L("QUEST_PROGRESS", "current", 0, "total", 3), progress.text);
            Throw(Perfect);
            Assert.Equal(L("QUEST_PROGRESS", "current", 1, "total", 3), progress.text); // the game's quest panel follows play
            Throw(Perfect);
            // The quest unlocks only at the third perfect in a row.
            Assert.False(quests.currentQuest.unlocked);
            Throw(Perfect);
            Assert.True(quests.currentQuest.unlocked);

            int gold = account.gold.value;
            Throw(Miss); // the results complete it
            string title = L("QUEST_TITLE", "current", 3, "total", quests.totalQuestsNum);
            Assert.Equal(title, WaitFor<QuestCompletedView>().m_questTitle.text);
            StoreGrabView grab = WaitFor<StoreGrabView>();
            Assert.Equal(L("QUEST_COMPLETED"), grab.m_title.text);
            Click(grab, "grabButton");
            Assert.Equal("level02", account.activeLevel.value);
            Click(WaitFor<StoreGrabView>(), "grabButton");
            Until(() => account.gold.value == gold + 50, "quests.json award_gold");
            QuestNextView next = WaitFor<QuestNextView>();
            Assert.Equal((4, L("QUEST_PROGRESS", "current", 0, "total", 30)),
                (quests.currentQuestNum, next.m_questNumber.text));
            // Perfect rows 1, 2 and 3 score 2, 3 and 4.
            Assert.Equal("9", Results().m_score.text); // 2 + 3 + 4
        }
    }
}
