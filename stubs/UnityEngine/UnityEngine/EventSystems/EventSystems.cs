// Stands in for UnityEngine.EventSystems: UIBehaviour, EventSystem.current, pointer event types and handlers, EventTrigger entries, ExecuteEvents (no raycasting, no pointer events are raised).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        /// <summary>
        /// Unity's EventSystem.current stays null until an EventSystem is enabled; this stub fills
        /// it by searching the scene or creating one.
        /// </summary>
        static EventSystem s_current;
        // a scene always has one: made on first use when the scene holds none
        public static EventSystem current => s_current ? s_current : s_current = FindObjectOfType<EventSystem>() ?? new GameObject("EventSystem").AddComponent<EventSystem>();
        // nothing is rendered, so no UI lies under the pointer
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;
        protected override void OnEnable() { if (!s_current) s_current = this; }
        protected override void OnDisable() { if (s_current == this) s_current = null; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData { }
    /// <summary>
    /// Carries no data in this stub, while Unity's PointerEventData holds position, button and
    /// press details and is built from an EventSystem.
    /// </summary>
    public class PointerEventData : BaseEventData { }

    /// <summary>
    /// Holds only the first five of Unity's EventTriggerType members, with the same values.
    /// </summary>
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> m_Delegates;
        public List<Entry> triggers => m_Delegates ??= new List<Entry>();
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        // sends the event to every active, enabled handler on the target object
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (!target || !target.activeInHierarchy) return false;
            bool handled = false;
            foreach (var c in target.GetComponents<T>())
            {
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                try { functor(c, eventData); } catch (Exception e) { Debug.LogException(e); }
                handled = true;
            }
            return handled;
        }
    }
}
