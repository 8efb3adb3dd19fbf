// Stands in for the framework's Unity logger (CodeWriter.Logging.Unity): log lines to UnityEngine.Debug; debug lines only in development.
using UnityEngine;

namespace CodeWriter.Logging.Unity
{
    public class UnityLoggerFactory : ILogFactory
    {
        public enum LogType { Development, Production }

        public LogType logType { get; set; }

        public ILog GetLogger(string name)
        {
            return new UnityLog(name, this);
        }

        class UnityLog : ILog
        {
            readonly string m_prefix;
            readonly UnityLoggerFactory m_factory;

            public UnityLog(string name, UnityLoggerFactory factory)
            {
                m_prefix = "[" + name + "] ";
                m_factory = factory;
            }

            public bool isDebugEnabled { get { return m_factory.logType == LogType.Development; } }

            public void Debug(string message)
            {
                if (isDebugEnabled)
                    UnityEngine.Debug.Log(m_prefix + message);
            }

            public void DebugFormat(string format, params object[] args) { Debug(string.Format(format, args)); }
            public void Warn(string message) { UnityEngine.Debug.LogWarning(m_prefix + message); }
            public void WarnFormat(string format, params object[] args) { Warn(string.Format(format, args)); }
            public void ErrorFormat(string format, params object[] args) { UnityEngine.Debug.LogError(m_prefix + string.Format(format, args)); }
        }
    }
}
