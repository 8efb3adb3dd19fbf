/*
 * Counts app sessions and adds up total play time in storage. Each new instance raises the saved
 * session count once. Start and Stop bracket one resumed period, and Stop adds that period to the
 * saved total in minutes.
 */
using System;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.stats {
    public class Stats {
        IStorage m_storage = Locator.Resolve<IStorage>();

        public Stats() {
            // The cap stops the +1 from overflowing: a stored Int32.MaxValue - 1 becomes
            // Int32.MaxValue, then is clamped back.
            m_sessionsCount = Math.Min(m_storage.GetInt("stats.sc", 0) + 1, Int32.MaxValue - 1);
            m_storage.SetInt("stats.sc", m_sessionsCount);
        }

        bool m_tracking;
        DateTime m_currentResumeStartTime = DateTime.Now;
        float m_startTotalSessionLengthMinutes;
        int m_sessionsCount;
        DateTime m_sessionStartTime = DateTime.Now;

        public int sessionsCount { get { return m_sessionsCount; } }

        public TimeSpan currentSessionTimeSpan { get { return DateTime.Now - m_sessionStartTime; } }
        public TimeSpan currentResumeTimeSpan { get { return DateTime.Now - m_currentResumeStartTime; } }
        /// <summary>
        /// The saved total loaded at Start plus the time since the last Start. Before the first
        /// Start, the base is 0.
        /// </summary>
        public TimeSpan totalSessionsTimeSpan { get { return TimeSpan.FromMinutes(m_startTotalSessionLengthMinutes) + currentResumeTimeSpan; } }

        public void Start() {
            if (m_tracking)
                return;

            m_tracking = true;
            m_currentResumeStartTime = DateTime.Now;
            m_startTotalSessionLengthMinutes = m_storage.GetFloat("stats.sl", 0f);
        }

        public void Stop() {
            if (!m_tracking)
                return;

            m_tracking = false;
            // Rounded to three decimals of a minute. The guards in Start and Stop keep any period
            // from being added twice.
            m_storage.SetFloat("stats.sl", (float)Math.Round(totalSessionsTimeSpan.TotalMinutes, 3));
        }
    }
}
