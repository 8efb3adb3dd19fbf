// Stands in for the framework's timers (CodeWriter.Async.Timer): callbacks after a delay, on the next frame or periodically, run by Engine each frame.
using System;
using System.Collections.Generic;
using CodeWriter.Unity;

namespace CodeWriter.Async
{
    public class Timer : IDisposable
    {
        static readonly List<Timer> s_timers = new List<Timer>();

        Action m_action;
        float m_due;
        float m_interval = -1;

        Timer(float delay, Action action)
        {
            m_action = action;
            m_due = Engine.time + Math.Max(delay, 0);
            s_timers.Add(this);
        }

        public static Timer Delayed(float seconds, Action action)
        {
            return new Timer(seconds, action);
        }

        public static Timer Run(Action action)
        {
            return new Timer(0, action);
        }

        public static Timer RunPeriodic(float interval, Action action)
        {
            return new Timer(interval, action) { m_interval = interval };
        }

        public void Dispose()
        {
            m_action = null;
            s_timers.Remove(this);
        }

        // Called once a frame: runs the timers that were due before this frame's tick.
        internal static void Tick(float now)
        {
            foreach (var timer in s_timers.ToArray())
            {
                if (timer.m_action == null || timer.m_due > now)
                    continue;
                var action = timer.m_action;
                if (timer.m_interval < 0)
                    timer.Dispose();
                else
                    timer.m_due = Math.Max(timer.m_due + timer.m_interval, now);
                try { action(); }
                catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
            }
        }
    }
}
