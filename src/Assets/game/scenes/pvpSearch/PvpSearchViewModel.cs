/*
 * Holds the search screen's timer view model and forwards the view's cancel request to the
 * onCancel action that the scene assigned.
 */
using System;

using Assets.game.views.pvpSearch;

namespace Assets.game.scenes.pvpSearch
{
    public class PvpSearchViewModel : IPvpSearchViewModel
    {
        public PvpSearchViewModel(IPvpSearchTimerViewModel timer)
        {
            this.timer = timer;
        }

        public IPvpSearchTimerViewModel timer { get; private set; }
        public Action onCancel { get; set; }

        public void OnCancel()
        {
            onCancel.TryInvoke();
        }
    }
}
