// Stands in for UnityEngine.Events: UnityEvent/UnityEvent<T> with runtime listeners (serialized ones start non-null through the serializer).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> m_listeners = new List<Delegate>();
        internal void Add(Delegate d) => m_listeners.Add(d);
        internal void Remove(Delegate d) => m_listeners.Remove(d);
        internal Delegate[] Listeners => m_listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        /// <summary>
        /// Only runtime listeners are kept, whereas Unity's Invoke also calls the persistent
        /// listeners set in the Inspector.
        /// </summary>
        public void Invoke() { foreach (UnityAction a in Listeners) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners) a(arg0); }
    }
}
