/*
 * Sets up a PvP fight against a recorded replay. The local side uses the knife and level passed
 * in, while the remote side takes its knife, level and throws from the replay definition. The
 * replay's Base64 data is decoded once in the constructor into a stream that drives a
 * ReplayPlayerBehaviour, appended to the remote side's scoring behaviours.
 */
using System;
using System.Linq;
using CodeWriter.ExtensionMethods;
using CodeWriter.Logging;
using Assets.game.logic.playground.common.behaviours.replays;

namespace Assets.game.scenes.game.twoPlayer.pvp
{
    public class CustomVsReplayFight: PvpFightBase
    {
        private readonly string m_localKnife;
        private readonly string m_localLevel;
        private readonly Assets.game.model.replay.ReplayDef m_replayDef;
        private readonly ReplayPlayerBehaviour  m_replayBehaviour;

        public CustomVsReplayFight(string localKnife, string localLevel, Assets.game.model.replay.ReplayDef replayDef, int totalTime)
            : base(totalTime)
        {
            m_localKnife  = localKnife;
            m_localLevel  = localLevel;
            m_replayDef   = replayDef;

            // Convert.FromBase64String throws FormatException on malformed data, so a bad replay
            // fails construction; sync and stream errors found later are only logged.
            var data = Convert.FromBase64String(replayDef.data);
            var reader = new ReplayStreamReader(data);
            m_replayBehaviour = new ReplayPlayerBehaviour(reader)
            {
                gameOutOfSync = (deltaRotation) => UnityEngine.Debug.LogErrorFormat("GAME OUT OF SYNC: deltaRotation={0}", deltaRotation),
                invalidStream = (message) => UnityEngine.Debug.LogErrorFormat("INVALID REPLAY STREAM: {0}", message)
            };
        }

        public override PvpFightPlayerInfo localPlayerInfo
        {
            get
            {
                return new PvpFightPlayerInfo(m_localKnife, m_localLevel);
            }
        }

        public override PvpFightPlayerInfo remotePlayerInfo
        {
            get
            {
                return new PvpFightPlayerInfo(m_replayDef.knife, m_replayDef.level);
            }
        }

        public override logic.playground.common.ILocalGameBehaviour[] remotePlayerBehaviours
        {
            get
            {
                // Union keeps the base scoring behaviour and adds the replay player, dropping
                // duplicates.
                return
                    base.remotePlayerBehaviours
                        .Union(
                            new [] { m_replayBehaviour }
                        )
                    .ToArray();
            }
        }
    }
}
