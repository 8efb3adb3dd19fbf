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
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_instanceId;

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

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) UnityPlayer.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (obj) UnityPlayer.DestroyNow(obj); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyImmediate(obj);
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) => Serializer.Instantiate(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Serializer.Instantiate(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Serializer.Instantiate(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Serializer.Instantiate(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Serializer.Instantiate(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Serializer.Instantiate(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Serializer.Instantiate(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Serializer.Instantiate(original, parent, false, (position, rotation));

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in UnityPlayer.FindAll(type)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in UnityPlayer.FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
