/*
 * Runs a sequence of daily bonuses. currentDay counts the bonuses activated, and nextTakeBonusTime
 * marks when the next one may be taken; both are saved in local storage. timeToNextBonus
 * recomputes on each pull from the one-second TimerAtom and the clock. canGetNextBonus is true
 * once that countdown is exactly zero.
 */
using System;
using Assets.game.model.shared.award;
using Assets.game.model.weekBonus;
using CodeWriter.Async;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.weekBonus {
    public class WeekBonus {
        private readonly WeekBonusDef m_def;

        private readonly IStorage m_localStorage = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);

        TimerAtom m_timer = new TimerAtom(1);

        public WeekBonus(WeekBonusDef def) {
            m_def = def;
            currentDay = AtomStorage.IntValue(m_localStorage, "dailyBonusCurrentDay", 0);
            nextTakeBonusTime = AtomStorage.DateTimeValue(m_localStorage, "dailyBonusNextBonusTime");
            // On first run no time is saved, so it is set firstInterval ahead.
            if (nextTakeBonusTime.value == default(DateTime))
                nextTakeBonusTime.value = DateTime.Now + m_def.firstInterval;

            timeToNextBonus = Atom.Func<TimeSpan?>(() => {
                m_timer.Get();
                int day = currentDay.value;

                // Day 0 means not started, and a day past the award list means finished. Both give
                // null, which makes canGetNextBonus false.
                if (day == 0 || day > m_def.awards.Length)
                    return null;

                var time = nextTakeBonusTime.value - DateTime.Now;
                // Overdue times are clamped, so a late bonus reads as exactly zero.
                return time <= TimeSpan.Zero ? TimeSpan.Zero : time;
            }, AtomRefreshStrategy.ExplicitPull);

            canGetNextBonus = Atom.Func(() =>
            {
                var time = timeToNextBonus.value;
                return (time == null) ? false : (time == TimeSpan.Zero);
            }, AtomRefreshStrategy.ExplicitPull);
        }

        public Atom<int> currentDay { get; private set; }
        private Atom<DateTime> nextTakeBonusTime { get; set; }
        public IAtom<TimeSpan?> timeToNextBonus { get; private set; }
        public IAtom<bool> canGetNextBonus { get; private set; }
        public int daysCount { get { return m_def.awards.Length; } }
        public string GetTypeByDay(int day) {
            // Days are 1-based: day 1 maps to types[0].
            if (day <= 0 || day > m_def.types.Length)
                throw new IndexOutOfRangeException("day");

            return m_def.types[day - 1];
        }

        public AwardDef GetAwardByDay(int day) {
            if (day <= 0 || day > m_def.awards.Length)
                throw new IndexOutOfRangeException("day");

            return m_def.awards[day - 1];
        }

        public void ActivateNextBonus() {
            // The first call only starts the sequence at day 1 and waits firstInterval. Later
            // calls add one day and wait interval, so day 3 becomes 4 with the next time now plus
            // interval.
            if (currentDay.value == 0) {
                currentDay.value = 1;
                nextTakeBonusTime.value = DateTime.Now + m_def.firstInterval;
                return;
            }

            currentDay.value++;
            nextTakeBonusTime.value = DateTime.Now + m_def.interval;
        }
    }
}
