/*
 * Runs a server-driven online PvP fight. Start only reports readiness; the server's FightStart
 * event then starts the countdown through the base class. The server's FightEnd event alone
 * decides the winner. Local throws are sent to the server as they happen. Throws reported for the
 * other knife are queued and replayed into the remote game one per update, spaced by their
 * recorded intervals.
 */
using Assets.plugins.ClientScsAdapter;
using Assets.game.scenes.pvpSearch;
using System.Collections.Generic;
using System.Linq;
using ILocalGameBehaviour = Assets.game.logic.playground.common.ILocalGameBehaviour;
using ILocalGame = Assets.game.logic.playground.common.ILocalGame;
using LocalGameBehaviourBase = Assets.game.logic.playground.common.behaviours.LocalGameBehaviourBase;

namespace Assets.game.scenes.game.twoPlayer.pvp
{
    using System;
    using UnityEngine;

    class OnlinePvpFight : PvpFightBase
    {
        private readonly Server m_server;
        private readonly FightController m_fightController;

        private RemotePlayerBehaviour m_remoteBehaviour;
        private LocalPlayerBehaviour m_localBehaviour;

        /// <summary>
        /// Passes a total time of 60 to the base countdown. Both server events are subscribed here,
        /// so they are in place before Start calls Ready.
        /// </summary>
        public OnlinePvpFight() : base(60)
        {
            m_server = Server.instance;
            m_fightController = m_server.fightController;
            m_fightController.FightStart += this.OnServerStarted;
            m_fightController.FightEnd += this.OnServerFightEnd;

            m_localBehaviour = new LocalPlayerBehaviour();
            m_remoteBehaviour = new RemotePlayerBehaviour();
        }
        public override PvpFightPlayerInfo localPlayerInfo => new PvpFightPlayerInfo(m_server.self.EnemyKnifeName, m_server.self.LevelName);

        public override PvpFightPlayerInfo remotePlayerInfo => new PvpFightPlayerInfo(m_server.enemy.EnemyKnifeName, m_server.enemy.LevelName);

        public override ILocalGameBehaviour[] localPlayerBehaviours => base.localPlayerBehaviours.Union(new[] { m_localBehaviour }).ToArray();
        public override ILocalGameBehaviour[] remotePlayerBehaviours => base.remotePlayerBehaviours.Union(new[] { m_remoteBehaviour }).ToArray();

        public override void Start()
        {
            m_server.Ready();
        }

        private void OnServerStarted()
        {
            Debug.Log("Server fight started");
            base.Start();
        }

        protected override void OnTimerEnd(object sender, CountTimerChangedEventArgs e)
        {
            // Нам все равно, пусть сервер сам нам сказыват, кто победил
        }

        private void OnServerFightEnd(int winnerKnifeIndex)
        {
            // A winner index of -1 means a draw (null); an index equal to this client's KnifeIndex
            // means the local player won, and any other index means the remote player won.
            var winner = winnerKnifeIndex == -1 ? (PvpFightPlayerSide?)null : (PvpFightPlayerSide?)(winnerKnifeIndex == m_fightController.KnifeIndex ? PvpFightPlayerSide.Local : PvpFightPlayerSide.Remote);
            this.Win(winner);
        }

        class LocalPlayerBehaviour : LocalGameBehaviourBase
        {
            public override bool PreThrow(ILocalGame game, float force)
            {
                // Reports each local throw's force, stamped with the server clock time.
                Server.instance.fightController.SendThrow(force, Server.instance.clock.Time);
             
                return true;
            }
        }

        class RemotePlayerBehaviour : LocalGameBehaviourBase
        {
            private DateTime? m_nextThrowTime;
            private readonly Queue<ToonKnife.Common.KnifeThrowEventArgs> m_pendingThrows = new Queue<ToonKnife.Common.KnifeThrowEventArgs>();

            public RemotePlayerBehaviour()
            {
                Server.instance.fightController.KnifeThrow += OnFightKnifeThrow;
            }

            private void OnFightKnifeThrow(ToonKnife.Common.KnifeThrowEventArgs e)
            {
                // Only throws for another knife index are queued; events for this client's own
                // knife are skipped.
                if (e.knifeIndex != Server.instance.fightController.KnifeIndex)
                {
                    m_pendingThrows.Enqueue(e);
                }
            }

            public override bool PreUpdate(ILocalGame game, float deltaTime)
            {
                if(m_pendingThrows.Count > 0)
                {
                    // Releases at most one throw per update, and only after the gap following the
                    // previous throw has passed. Example: a throw with timeThrow 10.0 and
                    // timeNextThrow 11.5 holds the next queued throw for at least 1.5 seconds of
                    // local time.
                    if(!m_nextThrowTime.HasValue || m_nextThrowTime <= DateTime.Now)
                    {
                        var @throw = m_pendingThrows.Dequeue();
                        game.Throw(@throw.input);
                        m_nextThrowTime = DateTime.Now + (@throw.timeNextThrow - @throw.timeThrow);
                    }
                }

                return true;
            }
        }
    }
}
