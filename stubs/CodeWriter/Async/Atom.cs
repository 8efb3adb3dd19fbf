// Stands in for the framework's atoms (CodeWriter.Async.Atom): reactive cells; a derived atom re-pulls lazily when an atom it read changes.
using System;
using System.Collections.Generic;

namespace CodeWriter.Async
{
    public enum AtomRefreshStrategy
    {
        Smart,
        Persistent,
        ExplicitPull,
        ONCE,
        OnDemand,
        OnStart,
        WhenUsed,
        NeverRefresh,
        OnListenerChanged,
    }

    public delegate T AtomPull<T>(AtomPullRequest<T> next);

    public struct AtomPullRequest<T>
    {
        public readonly bool hasValue;
        public readonly T value;
        public readonly bool hasCache;
        public readonly T cache;

        internal AtomPullRequest(bool hasValue, T value, bool hasCache, T cache)
        {
            this.hasValue = hasValue;
            this.value = value;
            this.hasCache = hasCache;
            this.cache = cache;
        }

        // The value being written; else the value held so far; else defaultValue.
        public T GetValueOrDefault(T defaultValue)
        {
            return hasValue ? value : hasCache ? cache : defaultValue;
        }
    }

    public interface IAtom<T>
    {
        T value { get; }
        T Get();
        void Update(bool force);
    }

    public static class Atom
    {
        public static Atom<T> Value<T>()
        {
            return new Atom<T>(null, AtomRefreshStrategy.Smart, null);
        }

        public static Atom<T> Value<T>(T value, AtomRefreshStrategy strategy = AtomRefreshStrategy.Smart)
        {
            var atom = new Atom<T>(null, strategy, null);
            atom.value = value;
            return atom;
        }

        public static Atom<T> Func<T>(Func<T> compute, AtomRefreshStrategy strategy = AtomRefreshStrategy.Smart)
        {
            return new Atom<T>(null, strategy, next => compute());
        }

        public static Atom<T> New<T>(AtomPull<T> pull, AtomRefreshStrategy strategy = AtomRefreshStrategy.Smart)
        {
            return new Atom<T>(null, strategy, pull);
        }

        public static Atom<object> Reaction(Action render)
        {
            return new Atom<object>(null, AtomRefreshStrategy.Smart, next => { render(); return null; }) { m_isReaction = true };
        }
    }

    // The dependency graph shared by every Atom<T>.
    public abstract class AtomNode
    {
        [ThreadStatic] static AtomNode s_current;
        [ThreadStatic] static int s_batch;
        [ThreadStatic] static List<AtomNode> s_pending;

        internal bool m_isReaction;
        // True while something keeps this atom's cache fresh (it is observed, or is a linked reaction).
        private protected bool m_linked;
        bool m_scheduled;
        private protected bool m_dirty = true;
        List<AtomNode> m_sources = new List<AtomNode>();
        List<AtomNode> m_reading;
        readonly List<AtomNode> m_subscribers = new List<AtomNode>();

        protected virtual void OnActive() { }
        protected virtual void OnInactive() { }

        private protected void ReportRead()
        {
            var reader = s_current;
            if (reader != null && reader != this && reader.m_reading != null && !reader.m_reading.Contains(this))
                reader.m_reading.Add(this);
        }

        private protected TResult Track<TResult>(Func<TResult> pull)
        {
            var previous = s_current;
            var reading = m_reading;
            m_reading = new List<AtomNode>();
            s_current = this;
            s_batch++;
            try
            {
                var result = pull();
                var old = m_sources;
                m_sources = m_reading;
                if (m_linked)
                {
                    foreach (var source in m_sources)
                        if (!old.Contains(source))
                            source.AddSubscriber(this);
                    foreach (var source in old)
                        if (!m_sources.Contains(source))
                            source.RemoveSubscriber(this);
                }
                return result;
            }
            finally
            {
                m_reading = reading;
                s_current = previous;
                s_batch--;
                if (s_batch == 0)
                    Flush();
            }
        }

        private protected void Notify()
        {
            foreach (var subscriber in m_subscribers.ToArray())
                subscriber.Invalidate();
            if (s_batch == 0)
                Flush();
        }

        void Invalidate()
        {
            if (m_isReaction)
            {
                if (!m_linked || m_scheduled)
                    return;
                m_scheduled = true;
                (s_pending ?? (s_pending = new List<AtomNode>())).Add(this);
                return;
            }
            if (m_dirty)
                return;
            m_dirty = true;
            foreach (var subscriber in m_subscribers.ToArray())
                subscriber.Invalidate();
        }

        static void Flush()
        {
            for (int guard = 0; s_pending != null && s_pending.Count > 0 && guard < 10000; guard++)
            {
                var reaction = s_pending[0];
                s_pending.RemoveAt(0);
                reaction.m_scheduled = false;
                if (!reaction.m_linked)
                    continue;
                try { reaction.Refresh(); }
                catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
            }
        }

        internal abstract void Refresh();

        void AddSubscriber(AtomNode subscriber)
        {
            m_subscribers.Add(subscriber);
            if (m_subscribers.Count == 1 && !m_isReaction)
                Link();
        }

        void RemoveSubscriber(AtomNode subscriber)
        {
            m_subscribers.Remove(subscriber);
            if (m_subscribers.Count == 0 && !m_isReaction)
                Unlink();
        }

        private protected void Link()
        {
            if (m_linked)
                return;
            m_linked = true;
            foreach (var source in m_sources)
                source.AddSubscriber(this);
            OnActive();
        }

        public void Unlink()
        {
            if (!m_linked)
                return;
            m_linked = false;
            m_dirty = true;
            foreach (var source in m_sources)
                source.RemoveSubscriber(this);
            OnInactive();
        }
    }

    public class Atom<T> : AtomNode, IAtom<T>
    {
        readonly AtomPull<T> m_pull;
        bool m_hasCache;
        T m_cache;

        /// <summary>
        /// The name and refresh strategy are dropped here, so every strategy behaves alike, whereas
        /// the framework's atoms keep and use them.
        /// </summary>
        public Atom(string name, AtomRefreshStrategy strategy, AtomPull<T> pull)
        {
            m_pull = pull;
        }

        public T value
        {
            get
            {
                ReportRead();
                if (m_pull != null && (m_dirty || !m_linked))
                    Store(Pull(false, default(T)), false);
                return m_cache;
            }
            set
            {
                if (m_pull != null)
                    value = Pull(true, value);
                Store(value, true);
            }
        }

        public T Get()
        {
            return value;
        }

        public void Update(bool force)
        {
            if (m_isReaction)
            {
                Link();
                Refresh();
                return;
            }
            if (m_pull != null && (force || m_dirty || !m_linked))
                Refresh();
        }

        internal override void Refresh()
        {
            m_dirty = false;
            Store(Pull(false, default(T)), true);
        }

        T Pull(bool hasValue, T value)
        {
            return Track(() => m_pull(new AtomPullRequest<T>(hasValue, value, m_hasCache, m_cache)));
        }

        void Store(T value, bool notify)
        {
            bool changed = !m_hasCache || !EqualityComparer<T>.Default.Equals(m_cache, value);
            m_cache = value;
            m_hasCache = true;
            m_dirty = false;
            if (changed && notify)
                Notify();
        }
    }
}
