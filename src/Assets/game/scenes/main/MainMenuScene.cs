/*
 * Builds the main menu from services resolved through the Locator. The constructor may start the
 * week bonus, creates the view with a model of computed atoms and click handlers, and then passes
 * three steps to Execute in order: a zero-delay wait, then the start video popup and the week
 * bonus popup, each of those two guarded by the referrer and by service state. Most click handlers
 * hand off to the router. Grabbing the bonus runs a command and then settles the gift tutorial
 * step. One helper turns the model's times into localized hours, minutes or seconds.
 */
using System;
using Assets.game.interactors;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.adsTimeBonus;
using Assets.game.logic.analytics;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.starterpack;
using Assets.game.logic.tutorial;
using Assets.game.logic.weekBonus;
using Assets.game.scenes.commands;
using Assets.game.scenes.helpers;
using Assets.game.scenes.knifeDetails;
using Assets.game.scenes.pvpLock;
using Assets.game.views.mainMenu;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;

namespace Assets.game.scenes.main
{
    class MainMenuScene : SingleViewScene<MainMenuView, IMainMenuModel>
    {
        /// <summary>
        /// Field initializers run before the constructor body, so every service must already be
        /// registered when the scene is created.
        /// </summary>
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        private readonly KnifeSetsInteractor m_knifeSetsInteractor = Locator.Resolve<KnifeSetsInteractor>();
        private readonly Starterpack m_starterpack = Locator.Resolve<Starterpack>();
        private readonly AdsTimeBonus m_adsTimeBonus = Locator.Resolve<AdsTimeBonus>();
        private readonly WeekBonus m_weekBonus = Locator.Resolve<WeekBonus>();
        private readonly Ads m_ads = Locator.Resolve<Ads>();
        private readonly Tutorial m_tutorial = Locator.Resolve<Tutorial>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        /// <summary>
        /// Created here rather than resolved, so each menu instance has its own helper.
        /// </summary>
        private readonly QuestHelper m_questHelper = new QuestHelper();

        public MainMenuScene(SceneReferrer referrer)
        {
            // the week bonus starts counting from the first visit of the menu
            if (m_weekBonus.currentDay.value == 0)
                m_weekBonus.ActivateNextBonus();

            CreateView(Defines.UI.MainMenu, CreateMainMenuModel());

            Execute(() => Future.Delayed(0));
            // Shown only after the preloader, and only when the start interstitial is ready.
            Execute(() => referrer == SceneReferrer.Preloader && m_ads.IsStartVideoInterstitialReady, () => router.OpenStartVideo());
            // Any referrer except GameTutorial allows the popup, Unknown and Preloader included,
            // as long as a bonus can be taken.
            Execute(() => referrer != SceneReferrer.GameTutorial && m_weekBonus.canGetNextBonus.value, () => router.OpenWeekBonus());
        }

        /// <summary>
        /// The main menu hides the back button and shows both currency counters.
        /// </summary>
        protected override bool? backButtonVisible { get { return false; } }
        protected override bool? goldVisible { get { return true; } }
        protected override bool? ticketsVisible { get { return true; } }

        private IMainMenuModel CreateMainMenuModel()
        {
            // Mostly Atom.Func lambdas over the services; bestScore is the account's own atom, and
            // a null starterpack time left counts as zero, which LocalizeTime turns into an empty
            // string.
            return new MainMenuModel
            {
                bestScore = m_account.bestScore,
                canSpin = Atom.Func(() => m_account.CanSpin()),
                knifeSprite = Atom.Func(() => m_resources.LoadSprite(m_knivesRepo.GetKnife(m_account.activeKnife.value).preview)),
                newCollection = Atom.Func(() =>
                {
                    // New knives, new levels and new knife sets add up to the badge: 2, 0 and 1
                    // show "3", and a total of 0 shows an empty string.
                    var count = m_account.GetNewKnives() + m_account.GetNewLevels() + m_knifeSetsInteractor.newKnifeSets.value;
                    return count == 0 ? string.Empty : count.ToString();
                }),

                questTitle = Atom.Func(() => m_questHelper.GetQuestLocalizedTitle()),
                questText = Atom.Func(() => m_questHelper.GetQuestLocalizedDescription()),
                questNumber = Atom.Func(() => m_questHelper.GetQuestLocalizedProgress()),
                questProgress = Atom.Func(() => m_questHelper.GetQuestProgress01()),
                questCanClose = Atom.Func(() => m_questHelper.CanClose()),

                starterpackActive = Atom.Func(() => m_starterpack.isCurrentActive),
                starterpackTimeLeft = Atom.Func(() => LocalizeTime(m_starterpack.currentActiveTimeLeft ?? TimeSpan.Zero)),

                bonus = Atom.Value<IMainMenuBonusViewModel>(new MainMenuBonusViewModel
                {
                    timeLeft = Atom.Func(() => LocalizeTime(m_adsTimeBonus.timeLeft.value)),
                    ready = m_adsTimeBonus.hasBonus,
                    onGrab = GrabBonus
                }),

                onPlayClick = () => router.OpenPlayground(),
                onRouletteClick = () => router.OpenRoulette(),
                onCollectionClick = () => router.OpenCollection(),
                onSettingsClick = () => router.OpenSettings(),
                onLeaderboardClick = () => router.OpenLeaderboard(),
                onTopButtonClick = () => router.OpenVkLeaderboard(),
                onVkClick = () => router.OpenVkPromo(),
                onKnifeClick = () => router.ShowKnifeDetails(new KnifeDetailsProps(m_account.activeKnife.value)),
                onStarterpackClick = () => router.OpenStarterpack(),
                onPvpClick = () =>
                {
                    // Read on every click, so the lock state is checked when the button is
                    // pressed, not when the menu opens.
                    if (PvpLockScene.isLocked)
                        router.OpenPvpLock();
                    else
                        router.OpenPvpMenu();
                },
                onSkipQuestClick = () => new CompleteQuestCommand().SetTryBuyCompletion(true).Execute(),
            };
        }

        /// <summary>
        /// The tutorial step is handled inside Then, so it runs only after the grab command's
        /// Future resolves.
        /// </summary>
        private void GrabBonus()
        {
            Execute(() => new GrabAdsTimeBonusAwardCommand().Execute().Then(() =>
            {
                // the gift the first game promises (AdsTimeBonus.GrantFirst) is taken here
                if (!m_tutorial.Get(Defines.Tutorial.GameGetGift).completed)
                {
                    // Marked complete before the analytics call, and the check above keeps both
                    // from running again on later grabs.
                    m_tutorial.Get(Defines.Tutorial.GameGetGift).Complete();
                    m_analytics.TutorialUpdate(Defines.Tutorial.GameGetGift, TutorialStepState.Completed);
                }
            }));
        }

        /// <summary>
        /// A zero or negative time gives an empty string.
        /// </summary>
        private static string LocalizeTime(TimeSpan time)
        {
            if (time <= TimeSpan.Zero)
                return string.Empty;

            // Whole hours come from TotalHours, so days fold into hours: 1 day 2 h 5 min gives 26
            // and the key TIME_H_M.
            var hours = (int)time.TotalHours;
            // Below an hour, 5 min 30 s picks TIME_M_S and 45 s picks TIME_S. Minutes and Seconds
            // are the 0 to 59 parts, and all three values are passed whichever key is chosen.
            var key = hours >= 1 ? "TIME_H_M" : (time.Minutes >= 1 ? "TIME_M_S" : "TIME_S");
            return Localization.Localize(key, "hour", hours, "min", time.Minutes, "sec", time.Seconds);
        }
    }
}
