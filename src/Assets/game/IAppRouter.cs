/*
 * Navigation contract used by scenes: each method opens or shows one screen or popup and returns a
 * Future for it. Unless told otherwise, OpenCollection starts on tab 1 and OpenMainMenu uses an
 * Unknown referrer. OpenRateUs yields a nullable int and Alert yields an AlertButton. RouteBack
 * takes a scene and returns nothing.
 */
using CodeWriter.Async;
using Assets.game.model.shared.award;
using Assets.game.scenes.knifeDetails;

namespace Assets.game
{
    internal interface IAppRouter
    {
        Future OpenAuthors();
        Future OpenCollection(int tab = 1);
        Future OpenMainMenu(SceneReferrer referrer = SceneReferrer.Unknown);
        Future OpenPlayground();
        Future OpenRoulette();
        Future OpenSettings();
        Future OpenStore();
        Future OpenStarterpack();
        Future OpenStartVideo();
        Future ShowKnifeDetails(KnifeDetailsProps props);
        Future OpenWeekBonus();
        Future OpenPvpMenu();
        Future OpenPvpSearch();
        Future OpenPvpLock();
        Future OpenLeaderboard();
        Future OpenVkPromo();
        Future OpenVkLeaderboard();
        Future OpenPvpGame();
        Future ShowQuestCompleted();
        Future ShowQuestNext();
        Future OpenGrab(string title, AwardDef awardDef, bool overlay = true);
        Future<int?> OpenRateUs();
        /// <summary>
        /// A caller that passes only the title and message gets a cancellable alert, null labels
        /// for both buttons and a timer of 0.
        /// </summary>
        Future<AlertButton> Alert(string title, string message, bool cancellable = true, string okButtonLabel = null, string noButtonLabel = null, float timer = 0);
        void RouteBack(IAppScene scene);
    }
}
