// Stands in for the framework's scene router (CodeWriter.Unity.Router<T>, IScene): a stack of scenes; a pushed full-screen scene pauses the one below.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CodeWriter.Unity
{
    public interface IScene
    {
        void SetPaused(bool paused);
        void Drop();
    }

    public abstract class Router<T> where T : class, IScene
    {
        class Entry
        {
            public T scene;
            public Action onClose;
            public bool paused;
            public bool pushed;     // pushed onto an empty stack (an alert during the boot): may be routed back
        }

        readonly List<Entry> m_stack = new List<Entry>();

        public T activeScene
        {
            get { return m_stack.Count > 0 ? m_stack[m_stack.Count - 1].scene : null; }
        }

        public Type activeSceneType
        {
            get { return activeScene != null ? activeScene.GetType() : null; }
        }

        public void SetScene(Func<T> factory)
        {
            while (m_stack.Count > 0)
                Remove(m_stack[m_stack.Count - 1]);
            Add(factory(), null);
        }

        public void PushScene(Func<T> factory, bool overlay = true, Action onClose = null)
        {
            var below = m_stack.Count > 0 ? m_stack[m_stack.Count - 1] : null;
            var scene = factory();
            if (overlay && below != null && !below.paused && m_stack.Contains(below))
            {
                below.paused = true;
                below.scene.SetPaused(true);
            }
            Add(scene, onClose, below == null);
        }

        public void RouteBack(T scene)
        {
            int index = m_stack.FindIndex(e => e.scene == scene);
            if (index < 0 || m_stack.Count == 1 && !m_stack[index].pushed)
                return;
            var entry = m_stack[index];
            bool wasTop = index == m_stack.Count - 1;
            Remove(entry);
            if (wasTop && m_stack.Count > 0)
            {
                var top = m_stack[m_stack.Count - 1];
                if (top.paused)
                {
                    top.paused = false;
                    top.scene.SetPaused(false);
                }
                OnResumed(top.scene);
            }
        }

        protected virtual void OnCreated(T scene)
        {
        }

        protected virtual void OnResumed(T scene)
        {
        }

        void Add(T scene, Action onClose, bool pushed = false)
        {
            m_stack.Add(new Entry { scene = scene, onClose = onClose, pushed = pushed });
            Debug.Log("[Router] " + scene.GetType().Name);
            OnCreated(scene);
        }

        void Remove(Entry entry)
        {
            m_stack.Remove(entry);
            entry.scene.Drop();
            if (entry.onClose != null)
                entry.onClose();
        }
    }
}
