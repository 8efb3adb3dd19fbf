/*
 * Runs the PvP matchmaking screen. The constructor builds the view models and starts an online
 * search with the account's active knife, its active level and the knife's preferred mode. It also
 * starts a one-second count-up whose ticks feed the timer text. Finding an opponent stops the
 * count and opens the PvP game. Dropping the scene cancels a search that is still running, unhooks
 * the handler and disposes the count-up. m_searching links these two paths, so a search that has
 * already finished is not cancelled.
 */
using CodeWriter.Async;
using CodeWriter.Logging;
using CodeWriter.Unity;

using Assets.game.views.pvpSearch;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.account;
using Assets.game.logic.analytics;
using Assets.game.scenes.pvpSearch.online;
using Assets.game.scenes.pvpSearch.fake;

namespace Assets.game.scenes.pvpSearch
{
    class PvpSearchScene : SingleViewScene<PvpSearchView, IPvpSearchViewModel>
    {
        private static readonly ILog m_log = LogManager.GetLogger<PvpSearchScene>();

        private readonly IAccount m_account = Locator.Resolve<IAccount>();

        private PvpSearchViewModel m_searchModel;
        private PvpSearchTimerViewModel m_timerModel;
        private IPvpSearch m_search;
        private CountUpTimer m_searchCountUp;
        private bool m_searching = false;

        public PvpSearchScene()
        {
            m_timerModel = new PvpSearchTimerViewModel();
            m_searchModel = new PvpSearchViewModel(m_timerModel);
            // Cancelling only routes back; the search itself is cancelled in OnDrop, not here.
            m_searchModel.onCancel = () => router.RouteBack(this);
            CreateView(Defines.UI.PvpSearch, m_searchModel);

            var activeKnife = m_account.activeKnife.value;
            var activeLevel = m_account.activeLevel.value;

            var knivesRepo = Locator.Resolve<KnivesRepo>();
            var knifeMode = Assets.game.scenes.game.GameUtils.GetPreferredMode(knivesRepo.GetKnife(activeKnife));
            m_search = new OnlinePvpSearch();
            m_search.opponentFound += OnOpponentFound;
            m_search.StartSearching(activeKnife, activeLevel, knifeMode);

            // Ticks once per interval of 1, so e.Time is the elapsed search time in whole ticks
            // for the timer view model.
            m_searchCountUp = new CountUpTimer(1f);
            m_searchCountUp.timeChanged += (sender, e) =>
            {
                m_timerModel.SetTime(e.Time);
            };

            m_searchCountUp.Start();
            // Cleared when an opponent is found; while it is true, OnDrop cancels the search.
            m_searching = true;
        }

        protected override bool? backButtonVisible
        {
            get
            {
                return false;
            }
        }

        protected override bool? goldVisible
        {
            get
            {
                return false;
            }
        }
        protected override bool? ticketsVisible
        {
            get
            {
                return false;
            }
        }

        protected override void OnDrop()
        {
            if (m_searching)
            {
                m_search.CancelSearching();
            }
            // The handler is removed whether or not the search finished, so a late result cannot
            // open the game once the scene is dropped.
            m_search.opponentFound -= OnOpponentFound;
            m_searchCountUp.Dispose();
            base.OnDrop();
        }

        protected override void OnPause()
        {
            // Pausing stops neither the search nor the count-up.
            m_log.WarnFormat("Trying to pause search. It will be continued in background");
            base.OnPause();
        }

        private void OnOpponentFound(object sender, OpponentFoundEventArgs e)
        {
            m_searching = false;
            m_searchCountUp.Stop();

            router.OpenPvpGame();
        }
    }
}
