// Stands in for Unity's Coroutine, AsyncOperation and ResourceRequest (stepped by UnityPlayer); a coroutine yields null, an AsyncOperation or a nested IEnumerator.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        object m_wait;
        int m_waitFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_stack.Push(routine); }

        internal void Wait(object y)
        {
            m_wait = y;
            m_waitFrame = Time.frameCount;
        }

        internal bool Ready()
        {
            if (m_waitFrame < 0) return true;
            if (Time.frameCount <= m_waitFrame || m_wait is AsyncOperation op && !op.isDone) return false;
            m_waitFrame = -1;
            return true;
        }
    }

    public class AsyncOperation
    {
        /// <summary>
        /// isDone is internal in this stub, whereas Unity's AsyncOperation exposes isDone publicly.
        /// </summary>
        internal bool isDone { get; private set; }
        internal AsyncOperation() { UnityPlayer.Track(this); }
        internal virtual bool Poll() => true;
        internal void Complete() => isDone = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        readonly Func<Object> m_load;
        Object m_asset;
        bool m_loaded;
        internal ResourceRequest(Func<Object> load) { m_load = load; }
        public Object asset { get { if (!m_loaded) { m_loaded = true; m_asset = m_load(); } return m_asset; } }
        internal override bool Poll() { _ = asset; return true; }
    }
}
