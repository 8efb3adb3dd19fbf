/*
 * Tracks a repeating gold bonus that unlocks after a fixed wait since it was last taken, using a
 * separate first-award definition until the first take. The last-take time ("dbl") and the first
 * flag ("dbf") persist through storage atoms. timeLeft computes the remaining wait from them,
 * hasBonus is true once that reaches zero, and Take records the time, clears the flag and returns
 * gold scaled from the account's spin fee.
 */
using System;
using Assets.game.logic.account;
using Assets.game.logic.analytics;
using Assets.game.model.adsTimeBonus;
using Assets.game.model.shared.award;
using CodeWriter.Async;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.adsTimeBonus
{
    public class AdsTimeBonus
    {
        private readonly AdsTimeBonusDef m_def;

        private readonly IStorage m_storage = Locator.Resolve<IStorage>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();

        private TimerAtom m_timer;
        private Atom<bool> m_isFirst;
        private Atom<DateTime> m_lastTime;

        public IAtom<bool> hasBonus { get; private set; }

        public IAtom<TimeSpan> timeLeft { get; private set; }

        public AdsTimeBonus(AdsTimeBonusDef def)
        {
            m_def = def;

            m_timer = new TimerAtom(1f);

            m_isFirst = m_storage.BoolValue("dbf", true);

            m_lastTime = m_storage.DateTimeValue("dbl");
            // With no stored time the wait starts now, so even the first bonus needs the full
            // interval unless GrantFirst is called.
            if (!m_storage.HasKey("dbl"))
            {
                m_lastTime.value = DateTime.Now;
            }

            hasBonus = Atom.Func(() => timeLeft.value == TimeSpan.Zero);
            timeLeft = Atom.Func(() =>
            {
                m_timer.Get();
                var elapsed = DateTime.Now - m_lastTime.value;
                var minTime = TimeSpan.FromMinutes(GetAward().intervalMinutes);
                // Example: interval 60 min with 45 elapsed leaves 15 min; with 70 elapsed the
                // result is zero, never negative.
                return elapsed >= minTime ? TimeSpan.Zero : minTime - elapsed;
            });
        }

        private AdsTimeBonusAwardDef GetAward()
        {
            return m_isFirst.value ? m_def.firstAward : m_def.defaultAward;
        }

        public void GrantFirst()
        {
            if (!m_isFirst.value) return;
            // MinValue makes the elapsed time exceed any interval, so the bonus is available at
            // once; it does nothing after the first take.
            m_lastTime.value = DateTime.MinValue;
        }

        public Future<AwardDef> Take()
        {
            return Future.Sync(() =>
            {
                // The award is chosen before the first flag is cleared, so the first take still
                // uses firstAward.
                var award = GetAward();
                m_lastTime.value = DateTime.Now;

                if (m_isFirst.value)
                {
                    m_isFirst.value = false;
                }

                m_analytics.GrabHourBonus();

                // A percentage of the spin fee, truncated, but never below awardMin: fee 200 ×
                // 0.25 gives 50, so an awardMin of 100 wins.
                var gold = Math.Max(award.awardMin, (int)(m_account.spinGoldFee.value * award.awardRoulettePercent));
                return AwardDef.NewGoldAward(gold);
            });
        }
    }
}
