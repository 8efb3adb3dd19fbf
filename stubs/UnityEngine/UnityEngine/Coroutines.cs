// Stands in for Unity's yield instructions, Coroutine, AsyncOperation and ResourceRequest (stepped by UnityPlayer).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        object m_wait;
        int m_waitFrame = -1;
        float m_until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_routine = routine; m_stack.Push(routine); }

        internal void Wait(object y)
        {
            m_wait = y;
            m_waitFrame = Time.frameCount;
            if (y is WaitForSeconds w) m_until = Time.time + w.m_seconds;
        }

        internal bool Ready()
        {
            if (m_waitFrame < 0) return true;
            if (Time.frameCount <= m_waitFrame && !(m_wait is Coroutine)) return false;
            bool ready = m_wait switch
            {
                WaitForSeconds _ => Time.time >= m_until,
                AsyncOperation op => op.isDone,
                Coroutine co => co.m_done,
                _ => true,
            };
            if (ready) m_waitFrame = -1;
            return ready;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // stepped as a nested IEnumerator: waits while keepWaiting
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        readonly float m_until;
        public WaitForSecondsRealtime(float time) { waitTime = time; m_until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < m_until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => !m_predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting => m_predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        bool m_isDone;
        Action<AsyncOperation> m_completed;
        public bool isDone => m_isDone;
        public float progress => m_isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { if (m_isDone) value(this); else m_completed += value; }
            remove { m_completed -= value; }
        }
        internal AsyncOperation() { UnityPlayer.Track(this); }
        internal virtual bool Poll() => true;
        internal void Complete() { m_isDone = true; var c = m_completed; m_completed = null; c?.Invoke(this); }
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
