/*
 * Opponent search contract: start for a knife, level and mode, cancel it, and hear opponentFound.
 */
using System;

using Assets.game.model.knife;

namespace Assets.game.scenes.pvpSearch
{
    public interface IPvpSearch
    {
        event EventHandler<OpponentFoundEventArgs> opponentFound;

        void StartSearching(string knife, string level, KnifeMode knifeMode);
        void CancelSearching();
    }
}
