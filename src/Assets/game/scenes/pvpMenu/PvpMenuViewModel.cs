/*
 * Forwards the view's search click to whatever action the owning scene assigned to onSearch.
 */
using System;

using Assets.game.views.pvpMenu;

namespace Assets.game.scenes.pvpMenu
{
    class PvpMenuViewModel : IPvpMenuViewModel
    {
        public Action onSearch { get; set; }

        public void OnSearchClick()
        {
            onSearch.TryInvoke();
        }
    }
}
