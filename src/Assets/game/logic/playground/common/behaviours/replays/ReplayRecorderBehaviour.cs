/*
 * Stamps each record with a game clock it builds itself by summing the PreUpdate deltas. The force
 * seen in PreThrow is held until PostKnifeThrowing, so a throw is written only after every
 * behaviour agreed and the Game accepted it. A Mode record follows every SetKnifeMode call,
 * whether or not the mode changed. When enabled, landings are written on both success and failure.
 */
using Assets.game.model.knife;

namespace Assets.game.logic.playground.common.behaviours.replays
{
    /// <summary>Writes the game's knife modes and throws (and, when asked, the knife rotation at each landing) to a replay stream.</summary>
    public class ReplayRecorderBehaviour : LocalGameBehaviourBase
    {
        private readonly ReplayStreamWriter m_stream;
        private readonly bool m_writeLandings;
        /// <summary>
        /// Sum of every PreUpdate delta since construction, including steps another behaviour
        /// skipped; three frames of 0.02 give 0.06. Restarts do not reset it.
        /// </summary>
        private float m_time;
        /// <summary>
        /// The last force offered to PreThrow; vetoed throws overwrite it, but only accepted throws
        /// write it.
        /// </summary>
        private float m_force;

        public ReplayRecorderBehaviour(ReplayStreamWriter stream, bool writeLandings)
        {
            m_stream = stream;
            m_writeLandings = writeLandings;
        }

        public override bool PreUpdate(ILocalGame game, float deltaTime)
        {
            m_time += deltaTime;
            return true;
        }

        public override bool PreThrow(ILocalGame game, float force)
        {
            m_force = force;
            return true;
        }

        public override void PostKnifeThrowing(ILocalGame game)
        {
            m_stream.Write(ReplayRecordType.Throw, m_time, m_force);
        }

        public override void PostKnifeModeChanged(ILocalGame game, KnifeMode knifeMode)
        {
            // The mode is stored as its number in the float value, so Fast becomes 3.
            m_stream.Write(ReplayRecordType.Mode, m_time, (int)knifeMode);
        }

        public override void PostKnifeThrowSuccess(ILocalGame game, ThrowInfo info)
        {
            WriteLanding(game);
        }

        public override void PostKnifeThrowFail(ILocalGame game, FailInfo failInfo)
        {
            WriteLanding(game);
        }

        private void WriteLanding(ILocalGame game)
        {
            // The rotation is read from the game at the moment the success or fail hook runs.
            if (m_writeLandings)
                m_stream.Write(ReplayRecordType.Landing, m_time, game.knifeRotation);
        }
    }
}
