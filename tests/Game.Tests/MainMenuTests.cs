/*
 * Drives one running game through its main menu and the router under it, checking what each step
 * shows by the visible views and by the router's active scene. The test class shares the "game"
 * collection's BootedGame, so every test starts with ToMainMenu and restores any account value or
 * private counter it changes before leaving. The Open and Answer helpers push a scene or an alert,
 * wait for its view, act on it, then assert that the router is back on the scene it left. Frames
 * are advanced by hand with RunFrames and RunUntil, so each check on a view comes after enough
 * frames for its bindings to update.
 */
using System;
using System.Reflection;
using Assets.game;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.quests;
using Assets.game.logic.stats;
using Assets.game.scenes.alertBox;
using Assets.game.scenes.game.singlePlayer.single;
using Assets.game.scenes.main;
using Assets.game.views.alertBox;
using Assets.game.views.collection;
using Assets.game.views.collectionDetails;
using Assets.game.views.currencies;
using Assets.game.views.leaderboard;
using Assets.game.views.loader;
using Assets.game.views.mainMenu;
using Assets.game.views.roulette;
using Assets.game.views.settings;
using Assets.game.views.starterpack;
using Assets.game.views.startVideo;
using Assets.game.views.vkPromo;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;
using UnityEngine;
using Xunit;
using static BootedGame;

namespace Game.Tests
{
    // The main menu and the router under it: what the menu shows, where each button leads, the loader every Open* goes
    // through, the start video at start, and the router's rules (pause/resume under a pushed scene, alerts' answers).
    [Collection("game")]
    public class MainMenuTests
    {
        /// <summary>
        /// The booted game the collection shares; its ToMainMenu returns the menu view each test
        /// starts from.
        /// </summary>
        private readonly BootedGame m_game;

        /// <summary>
        /// xUnit hands in the collection fixture, so this class works on the same running game as
        /// every other class in "game".
        /// </summary>
        public MainMenuTests(BootedGame game)
        {
            m_game = game;
        }

        /// <summary>
        /// Checks that the menu's labels and images are bound to the account and to the quests, not
        /// filled once when the menu opens.
        /// </summary>
        [Fact]
        public void MenuShowsBestScoreKnifeQuestAndCurrencies()
        {
            var menu = m_game.ToMainMenu();
            var account = Locator.Resolve<IAccount>();
            var quests = Locator.Resolve<Quests>();
            int best = account.bestScore.value;
            // The score is raised by 12 so the label must change, not just keep showing the value
            // it already had.
            account.bestScore.value = best + 12;
            UnityPlayer.RunFrames(2);
            string shown = menu.m_bestScore.text;
            // The old score is put back before asserting, so a failing check does not leave a
            // raised score for later tests on the shared account.
            account.bestScore.value = best;
            Assert.Equal((best + 12).ToString(), shown);
            // Assert.Same passes only if LoadSprite hands back the very sprite object the menu
            // holds for the active knife's preview.
            Assert.Same(Locator.Resolve<ResourcesService>().LoadSprite(Locator.Resolve<KnivesRepo>().GetKnife(account.activeKnife.value).preview),
                menu.m_knife.sprite);
            Assert.NotNull(quests.currentQuest);
            Assert.Equal(quests.currentQuest.settings.localization.Localize(), menu.m_questText.text);
            // Contains rather than Equal, because the label puts the number into a longer text.
            Assert.Contains(quests.currentQuestTotal.ToString(), menu.m_questNumber.text);
            Assert.Contains(quests.currentQuestNum.ToString(), menu.m_questTitle.text);
            Assert.True(menu.m_skipQuestButton.gameObject.activeSelf, "a running quest can be skipped");

            var header = Visible<CurrenciesView>();
            Assert.Equal(account.gold.value.ToString(), header.gold.m_amount.text);
            Assert.Equal(account.tickets.value.ToString(), header.ticket.m_amount.text);
            // An alpha of 1 means the currencies are shown; the leaderboard test below expects 0
            // while it is open.
            Assert.Equal(1f, header.gold.m_group.alpha);
            Assert.False(header.m_backButton.gameObject.activeSelf, "the menu has no back button");
        }

        // each button opens its scene; a full-screen scene pauses (hides) the menu and going back resumes it,
        // a popup leaves the menu shown under it
        [Fact]
        public void MenuButtonsOpenTheirScenes()
        {
            var menu = m_game.ToMainMenu();
            // The last argument says whether the scene is full-screen; Open asserts that the menu
            // hides only in that case.
            Open<CollectionView>(menu, "collectionButton", true);
            Open<RouletteView>(menu, "rouletteButton", true);
            Open<SettingsView>(menu, "settingsButton", true);
            Open<VKLeaderboardView>(menu, "topButton", true);
            Open<CollectionDetailsView>(menu, "knifeButton", false);
            // Checked first, because the starterpack button can only be clicked while it is shown.
            Assert.True(menu.m_starterpackButton.gameObject.activeSelf, "the starterpack is offered in its first hours");
            Open<StarterpackView>(menu, "starterpackButton", false);

            // the leaderboard hides the header's currencies; back in the menu they show again
            var header = Visible<CurrenciesView>();
            Click(menu, "leaderboardButton");
            WaitFor<LeaderboardView>();
            Assert.Equal(0f, header.gold.m_group.alpha);
            Assert.True(header.m_backButton.gameObject.activeSelf);
            Click(header, "backButton");
            // Comparing against the same menu instance shows that back resumed the paused menu
            // rather than building a new one.
            Assert.True(UnityPlayer.RunUntil(() => Visible<MainMenuView>() == menu && Visible<LeaderboardView>() == null, 3f), "back did not resume the menu");
            Assert.Equal(1f, header.gold.m_group.alpha);

            Click(menu, "playButton");
            // Play replaces the menu scene instead of pushing over it, so nothing is left to route
            // back to; ToMainMenu then rebuilds the menu for later tests.
            Assert.True(UnityPlayer.RunUntil(() => router.activeScene is SinglePlayerGameScene, 5f), "play did not open the game");
            Assert.True(UnityPlayer.RunUntil(() => Visible<MainMenuView>() == null, 3f), "the game replaces the menu");
            m_game.ToMainMenu();
        }

        /// <summary>
        /// Clicks a menu button, waits for view T and asserts that a new scene became active. It
        /// checks that the menu hides exactly when fullScreen is set, then routes back from the
        /// pushed scene and asserts that the earlier scene object is active again.
        /// </summary>
        private void Open<T>(MainMenuView menu, string button, bool fullScreen) where T : MonoBehaviour
        {
            var before = router.activeScene;
            Click(menu, button);
            var view = WaitFor<T>();
            var scene = router.activeScene;
            Assert.NotSame(before, scene);
            // RunUntil returns false on timeout, so for a popup this passes only if the menu stays
            // visible for the whole second.
            Assert.Equal(fullScreen, UnityPlayer.RunUntil(() => Visible<MainMenuView>() == null, 1f));
            router.RouteBack(scene);
            Assert.True(UnityPlayer.RunUntil(() => !view.gameObject.activeInHierarchy && Visible<MainMenuView>() == menu, 3f),
                typeof(T).Name + ": the menu did not come back");
            // Same, not Equal: the router must return to the scene object it left, not to a fresh
            // one.
            Assert.Same(before, router.activeScene);
        }

        [Fact]
        public void LoaderShowsWhileAnOpenRunsAndPassesItsOutcomeOn()
        {
            m_game.ToMainMenu();
            // A loader left by an earlier open may still be on screen; the test waits it out so
            // the next check sees its own loader.
            Assert.True(UnityPlayer.RunUntil(() => Visible<LoaderView>() == null, 3f));

            var step = new Completer();
            bool done = false;
            // OpenLoader gets a function from progress to a future, and its own promise settles
            // with that future; the progress argument is not used here.
            router.OpenLoader(progress => step.future).Then(() => done = true);
            // After 30 frames the loader must still show and done must stay false, because the
            // step has not completed.
            UnityPlayer.RunFrames(30);
            Assert.NotNull(Visible<LoaderView>());
            Assert.False(done);
            step.Complete();
            // Done is true with no frames run, so the continuation runs as soon as the step
            // completes.
            Assert.True(done);
            Assert.True(UnityPlayer.RunUntil(() => Visible<LoaderView>() == null, 3f), "the loader stayed after its action");

            var failure = new Completer();
            Exception caught = null;
            router.OpenLoader(progress => failure.future).Catch(ex => caught = ex);
            failure.CompleteException(new InvalidOperationException("load failed"));
            // The failure reaches Catch with the same exception; the ?. keeps a missing failure
            // from throwing here, so it fails the Equal instead.
            Assert.Equal("load failed", caught?.Message);
            Assert.True(UnityPlayer.RunUntil(() => Visible<LoaderView>() == null, 3f), "the loader stayed after a failed action");
        }

        // the menu opened at start (from the preloader) shows the start video when its interstitial is ready:
        // from the third session on, to players who bought nothing; after the video the menu opens
        [Fact]
        public void StartVideoPlaysAtStartWhenItsAdIsReady()
        {
            m_game.ToMainMenu();
            var ads = Locator.Resolve<Ads>();
            var account = Locator.Resolve<IAccount>();
            // The purchase flag is saved and cleared, because the start video is only offered to
            // players who bought nothing; finally puts it back.
            var hasPurchases = account.hasPurchases.value;
            account.hasPurchases.value = false; // a player who bought nothing
            // The session count lives in a private field of Stats, so it is read and set through
            // reflection to stand for a third session.
            var sessions = typeof(Stats).GetField("m_sessionsCount", BindingFlags.Instance | BindingFlags.NonPublic);
            var stats = Locator.Resolve<Stats>();
            var sessionsBefore = sessions.GetValue(stats);
            try
            {
                // The interstitial is cached and 90 frames are run, so a false result comes from
                // the session rule, not from an ad still loading.
                ads.CacheInterstitial();
                UnityPlayer.RunFrames(90);
                Assert.False(ads.IsStartVideoInterstitialReady, "no start video before the third session");

                // Three sessions make the start video ready within 3 s, with no new cache request.
                sessions.SetValue(stats, 3);
                Assert.True(UnityPlayer.RunUntil(() => ads.IsStartVideoInterstitialReady, 3f), "no start video from the third session on");
                account.hasPurchases.value = true;
                // Checked with no frames run: the purchase flag is read each time readiness is
                // asked.
                Assert.False(ads.IsStartVideoInterstitialReady, "a start video to a player who bought something");
                account.hasPurchases.value = false;

                // Opening the menu from anywhere but the preloader must not show the start video,
                // even with the ad ready.
                router.OpenMainMenu(SceneReferrer.Unknown);
                Assert.False(UnityPlayer.RunUntil(() => Visible<StartVideoView>() != null, 1f), "the start video is for the start only");
                router.OpenMainMenu(SceneReferrer.Preloader);
                Assert.True(UnityPlayer.RunUntil(() => Visible<StartVideoView>() != null, 2f), "no start video at start");

                // The log's length is taken now, so the search below only finds a menu line logged
                // after the click.
                int logged = log.Count;
                Click(Visible<StartVideoView>(), "playButton");
                // The log is searched under its lock.
                Assert.True(UnityPlayer.RunUntil(() => { lock (log) return log.IndexOf("[Router] MainMenuScene", logged) >= 0; }, 5f),
                    "the menu did not open after the start video");
                // Playing the video uses up the interstitial, so it is no longer ready.
                Assert.False(ads.IsStartVideoInterstitialReady, "the interstitial was not shown");
            }
            finally
            {
                // Restoring the session count and the purchase flag here keeps other tests from
                // seeing a third-session player who bought nothing.
                sessions.SetValue(stats, sessionsBefore);
                account.hasPurchases.value = hasPurchases;
                m_game.ToMainMenu();
            }
        }

        // an alert answers with the button pressed; close and back answer Cancel, which a non-cancellable alert ignores
        [Fact]
        public void AlertsAnswerWithThePressedButton()
        {
            m_game.ToMainMenu();
            Assert.Equal(AlertButton.Positive, Answer(true, alert => Click(alert, "positioveButton")));
            Assert.Equal(AlertButton.Negative, Answer(true, alert => Click(alert, "negativeButton")));
            Assert.Equal(AlertButton.Cancel, Answer(true, alert => Click(alert, "closeButton")));
            // Back on the active scene, which is the alert, answers Cancel just as the close
            // button does.
            Assert.Equal(AlertButton.Cancel, Answer(true, alert => router.activeScene.Back()));
            // With cancellable false, close and back must be ignored; after 30 frames the alert is
            // still shown, and only the negative button answers.
            Assert.Equal(AlertButton.Negative, Answer(false, alert =>
            {
                Click(alert, "closeButton");
                router.activeScene.Back();
                UnityPlayer.RunFrames(30);
                Assert.True(alert.gameObject.activeInHierarchy, "a non-cancellable alert closed without an answer");
                Click(alert, "negativeButton");
            }));
        }

        /// <summary>
        /// Opens an alert with "ok"/"no" buttons, asserts that it is the active scene with the menu
        /// still visible under it, then runs press. It waits for the alert to go, checks that the
        /// menu scene is active again and returns the answer; this is null if the alert closed
        /// without calling Then.
        /// </summary>
        private AlertButton? Answer(bool cancellable, Action<AlertBoxView> press)
        {
            AlertButton? answer = null;
            router.Alert("title", "message", cancellable, "ok", "no").Then(button => answer = button);
            var alert = WaitFor<AlertBoxView>();
            Assert.Equal("message", alert.m_message.text);
            Assert.IsType<AlertBoxScene>(router.activeScene);
            Assert.NotNull(Visible<MainMenuView>());
            press(alert);
            Assert.True(UnityPlayer.RunUntil(() => Visible<AlertBoxView>() == null, 3f), "the alert stayed");
            Assert.IsType<MainMenuScene>(router.activeScene);
            return answer;
        }
    }
}
