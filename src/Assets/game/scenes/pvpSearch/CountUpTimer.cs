/*
 * Counts whole ticks from Start onward and raises timeChanged after each tick of a periodic timer.
 */
using System;

namespace Assets.game.scenes.pvpSearch
{
    public class CountUpTimer : IDisposable
    {
        private readonly float m_interval;
        private CodeWriter.Async.Timer m_timer;
        private int m_time;

        public CountUpTimer(float intervalSeconds)
        {
            m_interval = intervalSeconds;
        }

        public event EventHandler<CountTimerChangedEventArgs> timeChanged;

        public int time
        {
            get
            {
                return m_time;
            }
        }

        public void Dispose()
        {
            m_timer.Dispose();
        }

        public void Start()
        {
            // Start must come before Stop or Dispose, because both dispose the timer created here;
            // Reset only zeroes the count and leaves a running timer going.
            m_timer = CodeWriter.Async.Timer.RunPeriodic(m_interval, Increment);
        }

        public void Stop()
        {
            m_timer.Dispose();
        }

        public void Reset()
        {
            m_time = 0;
        }

        private void Increment()
        {
            // The count goes up before listeners are notified, so the first tick reports 1, not 0.
            m_time++;
            if (timeChanged != null)
                timeChanged(this, new CountTimerChangedEventArgs(time));
        }
    }
}
