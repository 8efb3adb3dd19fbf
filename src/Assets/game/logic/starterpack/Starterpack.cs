/*
 * Decides whether the current starter pack offer is showing. It uses a repeating cycle counted
 * from a first activation time that is saved the first time it is read. Each cycle lasts
 * intervalMinutes, and the offer is active during its first intervalActiveMinutes.
 */
using System;
using Assets.game.model.starterpack;
using CodeWriter.Async;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.starterpack {
    public class Starterpack {
        private readonly IStorage m_storage = Locator.Resolve<IStorage>();

        private readonly StarterpackDef m_def;

        public Starterpack(StarterpackDef def) {
            m_def = def;
            m_activationTimeCore = AtomStorage.DateTimeValue(m_storage, "spack.at");
            m_activationTime = Atom.Func(() =>
            {
                // A default DateTime means nothing was saved yet, so the first pull stores the
                // current time.
                if (m_activationTimeCore.value == default(DateTime))
                    m_activationTimeCore.value = DateTime.Now;
                return m_activationTimeCore.value;
            }, AtomRefreshStrategy.ExplicitPull);
        }

        string m_starterpackKey = "starterpack1";
        public StarterpackItemDef currentItem { get { return m_def.items[m_starterpackKey]; } }

        private Atom<DateTime> m_activationTimeCore;
        private IAtom<DateTime> m_activationTime;

        TimerAtom m_secondAtom = new TimerAtom(1);
        private int currentIntervalSeconds {
            get {
                m_secondAtom.Get();
                // Seconds into the current cycle. With intervalMinutes 60 and 130 minutes since
                // activation: 7800 % 3600 = 600.
                return (int)(DateTime.Now - m_activationTime.value).TotalSeconds % (currentItem.intervalMinutes * 60);
            }
        }

        public bool isCurrentActive { get { return currentItem.enabled && currentIntervalSeconds < currentItem.intervalActiveMinutes * 60; } }

        public TimeSpan? currentActiveTimeLeft {
            get {
                if (!isCurrentActive)
                    return null;
                else
                    return TimeSpan.FromSeconds((currentItem.intervalActiveMinutes * 60) - currentIntervalSeconds); }
        }

        public StarterpackItemDef GetItem(string key) {
            return m_def.items[key];
        }
    }
}
