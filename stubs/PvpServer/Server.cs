// Stand-in for the PvP server and its client (Assets.plugins.ClientScsAdapter): in-process; logs in at once and
// matches the player with a stand-in opponent on the same knife and level.
using System;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.plugins.ClientScsAdapter
{
    public class Server
    {
        /// <summary>Seconds a message takes to and from the server.</summary>
        internal const float RoundTrip = 0.2f;

        private static Server s_instance;

        private readonly System.Random m_random = new System.Random();
        private Timer m_search;

        public static Server instance
        {
            get { return s_instance ?? (s_instance = new Server()); }
        }

        public event Action opponentFound;

        public ScsClient client { get; private set; } = new ScsClient();
        public bool connected { get; private set; }
        public ServerClock clock { get; private set; } = new ServerClock();
        public FightController fightController { get; private set; }
        public FightPlayer self { get; private set; }
        public FightPlayer enemy { get; private set; }

        public void Connect()
        {
            Timer.Delayed(RoundTrip, () =>
            {
                connected = true;
                client.Login();
            });
        }

        public void StartOpponentSearch(string knife, string level, Enum knifeMode)
        {
            CancelOpponentSearch();
            self = new FightPlayer(knife, level);
            m_search = Timer.Delayed(1f + 2f * (float)m_random.NextDouble(), () =>
            {
                m_search = null;
                enemy = new FightPlayer(knife, level);
                fightController = new FightController(clock, m_random);
                Debug.Log(string.Format("PvP server: opponent found for {0}/{1} ({2})", knife, level, knifeMode));
                if (opponentFound != null)
                    opponentFound();
            });
        }

        public void CancelOpponentSearch()
        {
            if (m_search != null)
                m_search.Dispose();
            m_search = null;
        }

        public void Ready()
        {
            fightController.Ready();
        }
    }

    public class ScsClient
    {
        public event Action OnUserLogin;

        internal void Login()
        {
            if (OnUserLogin != null)
                OnUserLogin();
        }
    }

    public class FightPlayer
    {
        public FightPlayer(string knife, string level)
        {
            EnemyKnifeName = knife;
            LevelName = level;
        }

        public string EnemyKnifeName { get; private set; }
        public string LevelName { get; private set; }
    }

    /// <summary>The fight clock: time since the current fight started.</summary>
    public class ServerClock
    {
        private float m_startTime;

        public TimeSpan Time
        {
            get { return TimeSpan.FromSeconds(UnityEngine.Time.time - m_startTime); }
        }

        internal void Restart()
        {
            m_startTime = UnityEngine.Time.time;
        }
    }
}
