/*
 * Counts down on a periodic timer: each tick takes one from time and raises timeChanged, and
 * reaching zero stops the timer and raises timeEnd. time starts at zero and Start does not reload
 * it, so Reset must come before Start or ticks do nothing.
 */
using System;

namespace Assets.game.scenes.pvpSearch
{
    public class CountDownTimer : IDisposable
    {
        /// <summary>
        /// time drops by one per tick whatever this interval is, so it counts seconds only when
        /// intervalSeconds is 1.
        /// </summary>
        private readonly float m_interval;
        private readonly int m_totalTime;
        private CodeWriter.Async.Timer m_timer;
        private int m_time;

        public CountDownTimer(float intervalSeconds, int totalSeconds)
        {
            m_interval = intervalSeconds;
            m_totalTime = totalSeconds;
        }

        public event EventHandler<CountTimerChangedEventArgs> timeChanged;
        public event EventHandler<CountTimerChangedEventArgs> timeEnd;

        public int time
        {
            get
            {
                return m_time;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        public void Start()
        {
            // Stopping first keeps a second Start from leaving two periodic timers running.
            Stop();
            m_timer = CodeWriter.Async.Timer.RunPeriodic(m_interval, Decrement);
        }

        public void Stop()
        {
            if (m_timer != null)
                m_timer.Dispose();
            m_timer = null;
        }

        public void Reset()
        {
            m_time = m_totalTime;
        }

        /// <summary>
        /// With a total of 3, ticks give 2, 1 and 0; at 0 timeChanged fires with 0, then the timer
        /// stops and timeEnd fires with 0.
        /// </summary>
        private void Decrement()
        {
            if (m_time <= 0)
                return;

            m_time--;
            if (timeChanged != null)
                timeChanged(this, new CountTimerChangedEventArgs(time));

            if (m_time == 0)
            {
                Stop();
                if (timeEnd != null)
                    timeEnd(this, new CountTimerChangedEventArgs(time));
            }
        }
    }
}
