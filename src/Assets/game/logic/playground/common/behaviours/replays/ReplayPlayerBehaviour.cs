/*
 * Drives a game from a replay with a one-record lookahead. Peek reads and holds the next record,
 * and PreUpdate applies every mode or throw record whose time has come, clearing the held record
 * once it is used. A landing record blocks playback until the game's success or fail hook calls
 * CheckLanding, which consumes it and compares rotations. The replay clock advances after the
 * records are applied, so records stamped 0 run on the first update.
 */
using System;
using System.IO;
using Assets.game.model.knife;

namespace Assets.game.logic.playground.common.behaviours.replays
{
    /// <summary>Plays a recorded replay on a game: sets its knife modes and throws at their times, checks the landings.</summary>
    public class ReplayPlayerBehaviour : LocalGameBehaviourBase
    {
        /// <summary>
        /// Landing rotations may differ by up to one degree before gameOutOfSync is raised.
        /// </summary>
        private const float SyncToleranceDegrees = 1f;

        private readonly ReplayStreamReader m_reader;
        private ReplayRecord? m_next;
        private bool m_ended;
        private float m_time;

        public ReplayPlayerBehaviour(ReplayStreamReader reader)
        {
            m_reader = reader;
        }

        public Action<float> gameOutOfSync { get; set; }
        public Action<string> invalidStream { get; set; }

        public override bool PreUpdate(ILocalGame game, float deltaTime)
        {
            ReplayRecord? record;
            while ((record = Peek()) != null && record.Value.time <= m_time)
            {
                var r = record.Value;
                if (r.type == ReplayRecordType.Landing)
                    break;
                if (r.type == ReplayRecordType.Throw)
                {
                    // A throw that comes due while the knife is still flying or fallen stays held
                    // and is retried on each update until the game can throw again.
                    if (game.knifeState != KnifeState.Idle && game.knifeState != KnifeState.Grounded)
                        break;
                    m_next = null;
                    game.Throw(r.value);
                }
                else
                {
                    m_next = null;
                    game.SetKnifeMode((KnifeMode)(int)r.value);
                }
            }

            m_time += deltaTime;
            return true;
        }

        public override void PostKnifeThrowSuccess(ILocalGame game, ThrowInfo info)
        {
            CheckLanding(game);
        }

        public override void PostKnifeThrowFail(ILocalGame game, FailInfo failInfo)
        {
            CheckLanding(game);
        }

        private void CheckLanding(ILocalGame game)
        {
            var record = Peek();
            if (record == null || record.Value.type != ReplayRecordType.Landing)
                return;

            m_next = null;
            // Wraps the difference into -180..180 degrees so that whole turns don't count: a
            // rotation of 359 against a recorded 1 gives (358 + 540) % 360 - 180 = -2.
            var delta = ((game.knifeRotation - record.Value.value) % 360f + 540f) % 360f - 180f;
            if (Math.Abs(delta) > SyncToleranceDegrees && gameOutOfSync != null)
                gameOutOfSync(delta);
        }

        private ReplayRecord? Peek()
        {
            if (m_next == null && !m_ended)
            {
                try
                {
                    ReplayRecord record;
                    if (m_reader.Read(out record))
                        m_next = record;
                    else
                        m_ended = true;
                }
                catch (InvalidDataException ex)
                {
                    // A broken stream ends playback; the held record stays null, so nothing more
                    // is applied.
                    m_ended = true;
                    if (invalidStream != null)
                        invalidStream(ex.Message);
                }
            }
            return m_next;
        }
    }
}
