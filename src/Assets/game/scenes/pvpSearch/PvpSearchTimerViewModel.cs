/*
 * Turns a count of elapsed seconds into the localized search-time text that the view shows.
 */
using CodeWriter.Async;
using CodeWriter.Localization;
using UnityEngine;

using Assets.game.views.pvpSearch;

namespace Assets.game.scenes.pvpSearch
{
    class PvpSearchTimerViewModel : IPvpSearchTimerViewModel
    {
        private Atom<int> m_timeSeconds;
        private IAtom<string> m_time;

        public PvpSearchTimerViewModel()
        {
            m_timeSeconds = Atom.Value(0, AtomRefreshStrategy.Persistent);
            m_time = Atom.New<string>(
                (next) => {
                    // The text atom reads m_timeSeconds, so SetTime refreshes it. For example, 125
                    // seconds gives minutes 2 and seconds "05", because the seconds are
                    // zero-padded to two digits.
                    int allSeconds = m_timeSeconds.value;
                    var minutes = allSeconds / 60;
                    var seconds = string.Format("{0:00}", allSeconds % 60);
                    return Localization.Localize("PVP_SEARCH_TIME", "min", minutes, "sec", seconds);
                },
                AtomRefreshStrategy.Persistent
            );
        }

        public IAtom<string> time
        {
            get
            {
                return m_time;
            }
        }

        public void SetTime(int time)
        {
            m_timeSeconds.value = time;
        }
    }
}
