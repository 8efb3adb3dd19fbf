/*
 * Holds the state shared by every PvP fight: a score per side, a countdown timer and the events
 * the scene listens to. Each side gets a scoring behaviour that adds the points of every
 * successful throw to that side; subclasses append their own behaviours and supply player info.
 * Start runs the countdown. When it ends the higher score wins, and Win stops the timer, clears
 * isPlaying and raises gameEnded.
 */
using Assets.utils;
using Assets.game.scenes.pvpSearch;

namespace Assets.game.scenes.game.twoPlayer.pvp
{
    public abstract class PvpFightBase : IPvpFight
    {
        public abstract PvpFightPlayerInfo localPlayerInfo
        {
            get;
        }

        public abstract PvpFightPlayerInfo remotePlayerInfo
        {
            get;
        }

        private logic.playground.common.ILocalGameBehaviour m_localBehaviour;
        /// <summary>
        /// Builds a fresh array on each call, so subclasses can extend it with Union without
        /// touching the stored behaviour.
        /// </summary>
        public virtual logic.playground.common.ILocalGameBehaviour[] localPlayerBehaviours
        {
            get {
                return new[] { m_localBehaviour };
            }
        }

        private logic.playground.common.ILocalGameBehaviour m_remoteBehaviour;
        public virtual logic.playground.common.ILocalGameBehaviour[] remotePlayerBehaviours
        {
            get {
                return new[] { m_remoteBehaviour };
            }
        }

        /// <summary>
        /// Indexed by the integer value of PvpFightPlayerSide, so the two sides must map to 0 and
        /// 1.
        /// </summary>
        private int[] m_scores = new[] { 0, 0 };
        private CountDownTimer m_timeLeft;

        public PvpFightBase(int totalTime)
        {
            m_localBehaviour  = new LocalPlayerBehaviour(this);
            m_remoteBehaviour = new RemotePlayerBehaviour(this);

            this.totalTime = totalTime;

            // Created and reset here, but only started by Start.
            m_timeLeft = new CountDownTimer(1.0f, totalTime);

            m_timeLeft.timeChanged += OnTimerTick;
            m_timeLeft.timeEnd += OnTimerEnd;

            m_timeLeft.Reset();
        }

        public int timeLeft
        {
            get
            {
                return m_timeLeft.time;
            }
        }

        public virtual int totalTime
        {
            get;
            private set;
        }

        public virtual bool isPlaying
        {
            get;
            protected set;
        }

        public event ScoreChanged scoreChanged;
        public event TimeLeftChanged timeLeftChanged;
        public event GameEnded gameEnded;
        public event GameStarted gameStarted;

        public virtual void Start()
        {
            m_timeLeft.Start();
            this.isPlaying = true;

            if(gameStarted != null)
            {
                gameStarted();
            }
        }

        public int GetScore(PvpFightPlayerSide playerSide)
        {
            int index = (int) playerSide;
            return m_scores[index];
        }

        /// <summary>
        /// Adds to the running total and reports the new total, not the increment; e.g. a total of
        /// 5 plus a throw worth 3 raises scoreChanged with 8.
        /// </summary>
        void AddScore(PvpFightPlayerSide playerSide, int score)
        {
            int index = (int) playerSide;
            m_scores[index] += score;

            if(scoreChanged != null)
            {
                scoreChanged(playerSide, m_scores[index]);
            }
        }

        protected virtual void OnTimerEnd(object sender, CountTimerChangedEventArgs e)
        {
            var localScore  = GetScore(PvpFightPlayerSide.Local);
            var remoteScore = GetScore(PvpFightPlayerSide.Remote);
            // Equal scores give a null winner, meaning a draw; e.g. 5 to 3 makes Local the winner,
            // and 3 to 5 makes Remote the winner.
            PvpFightPlayerSide? winner  = localScore == remoteScore
                                        ? (PvpFightPlayerSide?) null 
                                        : (PvpFightPlayerSide?) (localScore > remoteScore
                                            ? PvpFightPlayerSide.Local
                                            : PvpFightPlayerSide.Remote);
            Win(winner);
        }

        /// <summary>
        /// Ends the fight for any caller: the timer end here, or a subclass that decides the
        /// outcome itself.
        /// </summary>
        protected virtual void Win(PvpFightPlayerSide? winner)
        {
            m_timeLeft.Stop();
            this.isPlaying = false;

            if(gameEnded != null)
            {
                gameEnded(winner);
            }
        }

        protected virtual void OnTimerTick(object sender, CountTimerChangedEventArgs e)
        {
            if(timeLeftChanged != null)
            {
                timeLeftChanged(e.Time);
            }
        }

        /// <summary>
        /// Attached to one side's game; each successful throw adds info.score to that side through
        /// the fight's private AddScore.
        /// </summary>
        class PlayerBehaviour: logic.playground.common.behaviours.LocalGameBehaviourBase
        {
            private readonly PvpFightBase     m_fight;
            private readonly PvpFightPlayerSide m_playerSide;

            public PlayerBehaviour(PvpFightBase fight, PvpFightPlayerSide playerSide)
            {
                m_fight = fight;
                m_playerSide = playerSide;
            }

            public override void PostKnifeThrowSuccess(logic.playground.common.ILocalGame game, logic.playground.common.ThrowInfo info)
            {
                base.PostKnifeThrowSuccess(game, info);

                m_fight.AddScore(m_playerSide, info.score);
            }
        }

        class LocalPlayerBehaviour: PlayerBehaviour
        {
            public LocalPlayerBehaviour(PvpFightBase fight) : base(fight, PvpFightPlayerSide.Local)
            {
            }
        }

        class RemotePlayerBehaviour: PlayerBehaviour
        {
            public RemotePlayerBehaviour(PvpFightBase fight) : base(fight, PvpFightPlayerSide.Remote)
            {
            }
        }
    }
}
