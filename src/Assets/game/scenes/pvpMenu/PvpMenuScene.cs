/*
 * Builds the PvP menu screen. The constructor creates its single view with a view model whose
 * search action asks the router to open PvP search, then reports the view as opened to analytics.
 * The property overrides show the back button and hide gold and tickets.
 */
using CodeWriter.Unity;

using Assets.game.views.pvpMenu;
using Assets.game.logic.analytics;

namespace Assets.game.scenes.pvpMenu
{
    class PvpMenuScene : SingleViewScene<PvpMenuView, IPvpMenuViewModel>
    {
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();

        public PvpMenuScene()
        {
            CreateView(Defines.UI.PvpMenu, CreatePvpMenuModel());

            m_analytics.OpenView("Pvp");
        }

        protected override bool? backButtonVisible
        {
            get
            {
                return true;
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

        private IPvpMenuViewModel CreatePvpMenuModel()
        {
            return new PvpMenuViewModel()
            {
                onSearch = () => router.OpenPvpSearch()
            };
        }
    }
}
