// Stand-in for the PvP server's fight (Assets.plugins.ClientScsAdapter): runs the fight clock, relays the throws,
// plays the stand-in opponent and names the winner from the throws reported.
using System;
using CodeWriter.Async;
using CodeWriter.Config;
using CodeWriter.Unity;
using ToonKnife.Common;
using UnityEngine;

namespace Assets.plugins.ClientScsAdapter
{
    public class FightController
    {
        public const int FightSeconds = 60;
        private const int EnemyIndex = 1;

        private readonly ServerClock m_clock;
        private readonly System.Random m_random;
        private readonly int[] m_throws = new int[2];
        private Timer m_enemyTimer;
        private bool m_playing;
        private float m_minForce;
        private float m_maxForce;

        internal FightController(ServerClock clock, System.Random random)
        {
            m_clock = clock;
            m_random = random;
        }

        public event Action FightStart;
        /// <summary>The winner's knife index, -1 for a draw.</summary>
        public event Action<int> FightEnd;
        public event Action<KnifeThrowEventArgs> KnifeThrow;

        public int KnifeIndex
        {
            get { return 0; }
        }

        public void SendThrow(float force, TimeSpan time)
        {
            if (m_playing)
                Relay(KnifeIndex, force, time);
        }

        internal void Ready()
        {
            Timer.Delayed(Server.RoundTrip, () =>
            {
                // the stand-in opponent throws within the force range the game's settings allow
                var settings = Locator.Resolve<IConfig>().GetRawNode("settings.json");
                m_minForce = settings.GetFloat("knife_min_force");
                m_maxForce = settings.GetFloat("knife_max_force");

                m_clock.Restart();
                m_playing = true;
                Debug.Log("PvP server: fight started");
                if (FightStart != null)
                    FightStart();

                Timer.Delayed(FightSeconds + Server.RoundTrip, End);
                ScheduleEnemyThrow(m_clock.Time + NextEnemyPause());
            });
        }

        private TimeSpan NextEnemyPause()
        {
            return TimeSpan.FromSeconds(1.5 + 2.0 * m_random.NextDouble());
        }

        private void ScheduleEnemyThrow(TimeSpan at)
        {
            m_enemyTimer = Timer.Delayed((float)(at - m_clock.Time).TotalSeconds, () =>
            {
                var force = m_minForce + (m_maxForce - m_minForce) * (float)m_random.NextDouble();
                Relay(EnemyIndex, force, at);
                ScheduleEnemyThrow(at + NextEnemyPause());
            });
        }

        // Each throw is relayed when it is made, so the next one needs no further wait: timeNextThrow = timeThrow.
        private void Relay(int knifeIndex, float force, TimeSpan time)
        {
            m_throws[knifeIndex]++;
            if (KnifeThrow != null)
                KnifeThrow(new KnifeThrowEventArgs { knifeIndex = knifeIndex, input = force, timeThrow = time, timeNextThrow = time });
        }

        private void End()
        {
            m_playing = false;
            m_enemyTimer.Dispose();

            // the server only sees the throws, so the one who got more throws off wins
            var winner = m_throws[0] == m_throws[1] ? -1 : m_throws[0] > m_throws[1] ? 0 : 1;
            Debug.Log(string.Format("PvP server: fight ended, throws {0}:{1}, winner {2}", m_throws[0], m_throws[1], winner));
            if (FightEnd != null)
                FightEnd(winner);
        }
    }
}
