// Stand-in for the PvP server's fight (Assets.plugins.ClientScsAdapter): runs the fight clock, relays the throws,
// plays the stand-in opponent, scores each side's throws on its own lane with the game's simulation (as each lane
// of PvpGameScene does) and names the side with the higher score.
using System;
using Assets.game;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.playground.common;
using Assets.game.logic.playground.common.adapters;
using Assets.game.logic.playground.common.behaviours;
using Assets.game.scenes.game;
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
        private readonly int[] m_scores = new int[2];
        private GameAdapter[] m_lanes;
        private Timer m_lanesTimer;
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
                var config = Locator.Resolve<IConfig>();
                var settings = config.GetRawNode(Defines.Config.Settings);
                m_minForce = settings.GetFloat("knife_min_force");
                m_maxForce = settings.GetFloat("knife_max_force");

                m_clock.Restart();
                m_playing = true;
                m_lanes = new[] { Lane(Server.instance.self, KnifeIndex, config), Lane(Server.instance.enemy, EnemyIndex, config) };
                m_lanesTimer = Timer.RunPeriodic(0f, () =>
                {
                    foreach (var lane in m_lanes)
                        lane.Update(Time.deltaTime);
                });
                Debug.Log("PvP server: fight started");
                if (FightStart != null)
                    FightStart();

                Timer.Delayed(FightSeconds + Server.RoundTrip, End);
                ScheduleEnemyThrow(m_clock.Time + NextEnemyPause());
            });
        }

        // a side's lane as PvpGameScene builds one; each successful throw adds its score, as PvpFightBase adds it
        private GameAdapter Lane(FightPlayer player, int knifeIndex, IConfig config)
        {
            var game = new Game(config.GetRawNode(Defines.Config.Knives), config.GetRawNode(Defines.Config.Settings));
            var lane = new GameAdapter(game, player.EnemyKnifeName, player.LevelName, new ILocalGameBehaviour[] { new RestartOnFailBehaviour(1f) });
            lane.knifeThrowSuccess += info => m_scores[knifeIndex] += info.score;
            lane.SetKnifeMode(GameUtils.GetPreferredMode(Locator.Resolve<KnivesRepo>().GetKnife(player.EnemyKnifeName)));
            lane.Restart();
            return lane;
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
            m_lanes[knifeIndex].Throw(force);
            if (KnifeThrow != null)
                KnifeThrow(new KnifeThrowEventArgs { knifeIndex = knifeIndex, input = force, timeThrow = time, timeNextThrow = time });
        }

        private void End()
        {
            m_playing = false;
            m_enemyTimer.Dispose();
            m_lanesTimer.Dispose();
            foreach (var lane in m_lanes)
                lane.Dispose();

            var winner = m_scores[0] == m_scores[1] ? -1 : m_scores[0] > m_scores[1] ? 0 : 1;
            Debug.Log(string.Format("PvP server: fight ended, score {0}:{1}, winner {2}", m_scores[0], m_scores[1], winner));
            if (FightEnd != null)
                FightEnd(winner);
        }
    }
}
