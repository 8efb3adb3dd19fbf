// Stands in for UnityEngine.Component, Behaviour, MonoBehaviour (messages and coroutines run by UnityPlayer) and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;
        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;
        internal override string GetName() => m_gameObject != null ? m_gameObject.name : base.GetName();
        internal override void SetName(string value) { if (m_gameObject != null) m_gameObject.name = value; else base.SetName(value); }
        internal virtual void OnAttached() { }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        /// <summary>
        /// A method that no behaviour has is skipped silently here, unlike Unity's default, which
        /// logs an error when nothing receives the message.
        /// </summary>
        public void SendMessageUpwards(string methodName)
        {
            for (var t = transform; t != null; t = t.m_parent)
                foreach (var b in t.gameObject.GetComponents<MonoBehaviour>()) Messages.Send(b, methodName);
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb) UnityPlayer.EnabledChanged(mb);
            }
        }
        public bool isActiveAndEnabled => m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken, m_started, m_enabledState;

        public Coroutine StartCoroutine(IEnumerator routine) => UnityPlayer.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => UnityPlayer.StopCoroutine(routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Create(typeof(T), null);
        internal static ScriptableObject Create(Type type, Action<ScriptableObject> load)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.InitFields(so);
            load?.Invoke(so);
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }
}
