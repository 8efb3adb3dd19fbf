/*
 * Simulates a PvP search: StartSearching schedules opponentFound after a short random delay, and
 * CancelSearching disposes that pending timer.
 */
using System;
using CodeWriter.Async;

using Assets.game.model.knife;

namespace Assets.game.scenes.pvpSearch.fake
{
    public class FakePvpSearch : IPvpSearch
    {
        private Timer m_timer;

        private readonly Random m_random = new Random();

        public FakePvpSearch()
        {
        }

        public event EventHandler<OpponentFoundEventArgs> opponentFound;

        public void StartSearching(string knife, string level, KnifeMode knifeMode)
        {
            // Random.Next excludes its upper bound, so the delay is 1 or 2.
            var searchTime = m_random.Next(1, 3);
            m_timer = Timer.Delayed(searchTime, AddOpponent);
        }

        public void CancelSearching()
        {
            m_timer.Dispose();
        }

        private void AddOpponent()
        {
            if (opponentFound != null)
                opponentFound(this, new OpponentFoundEventArgs());
        }
    }
}
