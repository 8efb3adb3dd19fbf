/*
 * Wraps one Game so that outside code and a list of behaviours can follow its progress. Update and
 * Throw first ask every behaviour, and a single false result skips the step or drops the throw.
 * The Game's flip, success, fail and state events come back as behaviour hooks and adapter events,
 * and the hooks run before the matching knifeThrowing, knifeReset, knifeThrowSuccess or
 * knifeThrowFail event. The constructor sets the knife and subscribes to the Game; Dispose removes
 * those subscriptions, and until then the Game keeps calling into this adapter. Score is pushed
 * through gameScoreChanged after an applied mode change, a restart and a good landing.
 */
using System;
using Assets.game.model.knife;

namespace Assets.game.logic.playground.common.adapters
{
    /// <summary>
    /// Runs a <see cref="Game"/> for one knife on one level: raises the game's events and calls the behaviours' hooks
    /// (in array order) around each step, throw, mode change and restart.
    /// </summary>
    public class GameAdapter : ILocalGame, IDisposable
    {
        private readonly Game m_game;
        /// <summary>
        /// Hooks run in this array's order; with an empty array every Pre check passes and no hook
        /// runs.
        /// </summary>
        private readonly ILocalGameBehaviour[] m_behaviours;

        public GameAdapter(Game game, string knife, string level, ILocalGameBehaviour[] behaviours)
        {
            m_game = game;
            m_behaviours = behaviours;
            this.knife = knife;
            this.level = level;

            m_game.SetKnife(knife);
            m_game.stateChanged += Game_stateChanged;
            m_game.flip += Game_flip;
            m_game.success += Game_success;
            m_game.fail += Game_fail;
        }

        public string knife { get; private set; }
        public string level { get; private set; }
        public KnifeMode knifeMode { get { return m_game.knifeMode; } }
        public KnifeState knifeState { get { return m_game.state; } }
        public int score { get { return m_game.score; } }
        public int scoreOnCurrentMode { get { return m_game.scoreOnCurrentMode; } }
        public float knifeRotation { get { return m_game.knifeRotation; } }
        public float knifePosition { get { return m_game.knifePosition; } }

        public event Action<KnifeMode> modeChanged;
        public event Action<KnifeState> stateChanged;
        public event Action<int> gameScoreChanged;
        public event Action knifeReset;
        public event Action restarted;
        public event Action knifeThrowing;
        public event Action<ThrowInfo> knifeThrowSuccess;
        public event Action<FailInfo> knifeThrowFail;

        public void Update(float deltaTime)
        {
            // Uses &= rather than &&, so every behaviour's PreUpdate runs even after one has
            // returned false, and ReplayRecorderBehaviour's clock keeps growing on skipped steps.
            // Example: results false then true leave step false, both hooks were called, and
            // Game.Update is not called.
            bool step = true;
            foreach (ILocalGameBehaviour behaviour in m_behaviours)
            {
                step &= behaviour.PreUpdate(this, deltaTime);
            }

            if (step)
            {
                m_game.Update(deltaTime);
            }
        }

        public void Throw(float force)
        {
            // This check comes before the behaviours are asked, so a throw the Game cannot take
            // reaches no PreThrow hook and stores no force in a recorder.
            if (!m_game.canThrow)
            {
                return;
            }

            bool allowed = true;
            foreach (ILocalGameBehaviour behaviour in m_behaviours)
            {
                // The same non-short-circuit &=: every PreThrow hook sees the force, even after an
                // earlier one has vetoed.
                allowed &= behaviour.PreThrow(this, force);
            }

            // The Game can still refuse after all behaviours have agreed, and then neither
            // PostKnifeThrowing nor knifeThrowing runs.
            if (!allowed || !m_game.Throw(force))
            {
                return;
            }

            foreach (ILocalGameBehaviour behaviour in m_behaviours)
            {
                behaviour.PostKnifeThrowing(this);
            }

            if (knifeThrowing != null)
            {
                knifeThrowing();
            }
        }

        public void SetKnifeMode(KnifeMode knifeMode)
        {
            // A true result from Game.SetKnifeMode raises modeChanged and then the score event; a
            // false result skips both.
            if (m_game.SetKnifeMode(knifeMode))
            {
                if (modeChanged != null)
                {
                    modeChanged(knifeMode);
                }

                // The value pushed is the Game's total score, not scoreOnCurrentMode.
                ScoreChanged();
            }

            // also on an unchanged mode: the first call is how the behaviours learn the mode
            foreach (ILocalGameBehaviour behaviour in m_behaviours)
            {
                behaviour.PostKnifeModeChanged(this, knifeMode);
            }
        }

        public void Restart()
        {
            // Order: the Game restarts, the new score goes out, the behaviours' PostKnifeRestart
            // runs and then knifeReset, and restarted comes last.
            m_game.Restart();
            ScoreChanged();
            KnifeReset();
            if (restarted != null)
            {
                restarted();
            }
        }

        public void RestartKnife()
        {
            // Resets only the knife: there is no score event and no restarted event, only the
            // PostKnifeRestart hooks and knifeReset.
            m_game.RestartKnife();
            KnifeReset();
        }

        /// <summary>
        /// Removes the four handlers added in the constructor; neither the behaviours nor the Game
        /// are disposed here.
        /// </summary>
        public void Dispose()
        {
            m_game.stateChanged -= Game_stateChanged;
            m_game.flip -= Game_flip;
            m_game.success -= Game_success;
            m_game.fail -= Game_fail;
        }

        private void KnifeReset()
        {
            foreach (ILocalGameBehaviour behaviour in m_behaviours)
            {
                behaviour.PostKnifeRestart(this);
            }

            if (knifeReset != null)
            {
                knifeReset();
            }
        }

        private void ScoreChanged()
        {
            if (gameScoreChanged != null)
            {
                gameScoreChanged(m_game.score);
            }
        }

        /// <summary>
        /// Forwarded to listeners only; behaviours have no state hook.
        /// </summary>
        private void Game_stateChanged(KnifeState state)
        {
            if (stateChanged != null)
            {
                stateChanged(state);
            }
        }

        /// <summary>
        /// Flips reach the behaviours only; the adapter has no flip event.
        /// </summary>
        private void Game_flip()
        {
            foreach (ILocalGameBehaviour behaviour in m_behaviours)
            {
                behaviour.PostKnifeFlip(this);
            }
        }

        private void Game_success(ThrowInfo info)
        {
            // The score event fires before the behaviours and knifeThrowSuccess, so
            // gameScoreChanged listeners see the new score first.
            ScoreChanged();
            foreach (ILocalGameBehaviour behaviour in m_behaviours)
            {
                behaviour.PostKnifeThrowSuccess(this, info);
            }

            if (knifeThrowSuccess != null)
            {
                knifeThrowSuccess(info);
            }
        }

        /// <summary>
        /// A bad landing sends no score event.
        /// </summary>
        private void Game_fail(FailInfo info)
        {
            foreach (ILocalGameBehaviour behaviour in m_behaviours)
            {
                behaviour.PostKnifeThrowFail(this, info);
            }

            if (knifeThrowFail != null)
            {
                knifeThrowFail(info);
            }
        }
    }
}
