// Stands in for the framework's logging (CodeWriter.Logging): named loggers made by the current factory.
using System;

namespace CodeWriter.Logging
{
    public interface ILog
    {
        bool isDebugEnabled { get; }
        void Debug(string message);
        void DebugFormat(string format, params object[] args);
        void Warn(string message);
        void WarnFormat(string format, params object[] args);
        void ErrorFormat(string format, params object[] args);
    }

    public interface ILogFactory
    {
        ILog GetLogger(string name);
    }

    public static class LogManager
    {
        static ILogFactory s_factory;

        public static ILogFactory factory
        {
            set { s_factory = value; }
        }

        public static ILog GetLogger(string name)
        {
            return new LazyLog(name);
        }

        public static ILog GetLogger(Type type)
        {
            return GetLogger(type.Name);
        }

        public static ILog GetLogger<T>()
        {
            return GetLogger(typeof(T));
        }

        // Loggers are taken in static initialisers, before App sets the factory: ask the factory on first use.
        class LazyLog : ILog
        {
            readonly string m_name;
            ILog m_log;

            public LazyLog(string name) { m_name = name; }

            ILog log
            {
                get { return m_log ?? (m_log = (s_factory ?? (s_factory = new Unity.UnityLoggerFactory())).GetLogger(m_name)); }
            }

            public bool isDebugEnabled { get { return log.isDebugEnabled; } }
            public void Debug(string message) { log.Debug(message); }
            public void DebugFormat(string format, params object[] args) { log.DebugFormat(format, args); }
            public void Warn(string message) { log.Warn(message); }
            public void WarnFormat(string format, params object[] args) { log.WarnFormat(format, args); }
            public void ErrorFormat(string format, params object[] args) { log.ErrorFormat(format, args); }
        }
    }
}
