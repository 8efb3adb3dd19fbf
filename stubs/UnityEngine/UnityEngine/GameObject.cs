// Stands in for UnityEngine.GameObject: component list, activation, component lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset, bool rect = false)
        {
            this.name = name;
            m_isAsset = asset;
            var tr = rect ? new RectTransform() : new Transform();
            tr.m_gameObject = this;
            m_components.Add(tr);
            if (!asset) UnityPlayer.Register(this);
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored in this stub, whereas Unity reports an error for a layer outside 0 to
        /// 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || m_isAsset || !m_activeSelf) return false;
                var p = transform.m_parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy) UnityPlayer.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = CreateComponent(type);
            Serializer.InitFields(c);
            if (!m_isAsset) UnityPlayer.ComponentAdded(c);
            return c;
        }

        internal Component CreateComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) ReplaceTransform(new RectTransform());
                return transform;
            }
            if ((typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(Canvas) || type == typeof(CanvasGroup)) && !(transform is RectTransform))
                ReplaceTransform(new RectTransform());
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            c.OnAttached();
            return c;
        }

        void ReplaceTransform(RectTransform rt)
        {
            var old = transform;
            rt.m_gameObject = this;
            rt.CopyLocalFrom(old);
            rt.m_parent = old.m_parent;
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
            rt.m_children.AddRange(old.m_children);
            foreach (var ch in rt.m_children) ch.m_parent = rt;
            old.m_destroyed = true;
            m_components[0] = rt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) list.Add(t);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.m_activeSelf) return;
            foreach (var c in go.m_components) if (c is T t && !c.m_destroyed) list.Add(t);
            foreach (var ch in go.transform.m_children.ToArray()) Collect(ch.gameObject, includeInactive, list);
        }
    }
}
