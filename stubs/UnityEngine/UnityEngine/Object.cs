// Stands in for UnityEngine.Object: Unity null semantics, Instantiate, Destroy at end of frame, FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] readonly int m_instanceId = ++s_nextId;
        [NonSerialized] string m_name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) => m_name = value ?? "";

        public static implicit operator bool(Object o) => !(o is null) && !o.m_destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.m_destroyed, bn = b is null || b.m_destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_destroyed;
        public override int GetHashCode() => m_instanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) { if (obj) UnityPlayer.ScheduleDestroy(obj); }
        public static void DestroyImmediate(Object obj) { if (obj) UnityPlayer.DestroyNow(obj); }
        /// <summary>
        /// Has an empty body in this stub, whereas Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Serializer.Instantiate(original, parent, worldPositionStays);

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var o in UnityPlayer.FindAll(typeof(T))) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in UnityPlayer.FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }
}
