// Stands in for Unity's serialization: serialized-field rules, field defaults, JSON population of assets/prefab placeholders, designer wiring and Instantiate cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Serializer
    {
        static readonly Assembly s_engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        internal static bool IsEngine(Type t) => t.Assembly == s_engine;

        // Unity's rule for game types; engine stand-in types keep all fields not marked [NonSerialized]
        internal static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!IsEngine(t) && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !IsSerializable(f.FieldType))) continue;
                    list.Add(f);
                }
            return s_fields[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return !t.IsAbstract && !t.ContainsGenericParameters;
            if (IsEngine(t) && (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))) return true;
            if (t.IsGenericType && !typeof(UnityEventBase).IsAssignableFrom(t)) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool IsPlainClass(Type t) => t.IsClass && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t) && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        internal static Type FindType(string name)
        {
            if (s_types.TryGetValue(name, out var t)) return t;
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            t = asms.Select(a => a.GetType(name)).FirstOrDefault(x => x != null)
                ?? asms.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                    .FirstOrDefault(x => x.Name == name || x.FullName == name);
            return s_types[name] = t;
        }

        // what Unity's deserializer leaves in a fresh object: "" strings, empty arrays/lists, instances of serializable classes
        internal static void InitFields(object target, int depth = 0)
        {
            foreach (var f in Fields(target.GetType()))
            {
                // Nested plain classes are filled here only while depth is at most 7, while
                // Unity's serialization depth limit is 10 levels.
                if (IsEngine(f.DeclaringType) || f.GetValue(target) != null || depth > 7) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, New(t));
                else if (IsPlainClass(t)) { var v = New(t); InitFields(v, depth + 1); f.SetValue(target, v); }
            }
        }

        // JSON -> fields (and engine-type properties)
        internal sealed class Context
        {
            public GameObject root;
            public readonly List<(object target, JsonElement fields)> pending = new List<(object, JsonElement)>();
        }

        internal static void Populate(object target, JsonElement json, Context ctx)
        {
            if (json.ValueKind != JsonValueKind.Object) return;
            var type = target.GetType();
            var fields = Fields(type);
            foreach (var p in json.EnumerateObject())
            {
                var f = fields.FirstOrDefault(x => x.Name == p.Name);
                if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, ctx, f.GetValue(target))); continue; }
                var pi = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (pi != null && pi.CanWrite && IsEngine(pi.DeclaringType)) pi.SetValue(target, Convert(p.Value, pi.PropertyType, ctx, null));
            }
        }

        static object Convert(JsonElement v, Type t, Context ctx, object current)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0;
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive)
                return System.Convert.ChangeType(v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetDouble(), t);
            if (typeof(Object).IsAssignableFrom(t)) return Reference(v, t, ctx);
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = v.ValueKind == JsonValueKind.Array ? v.EnumerateArray().Select(e => Convert(e, et, ctx, null)).ToList()
                    : Enumerable.Range(0, v.ValueKind == JsonValueKind.Number ? v.GetInt32() : 0).Select(_ => et.IsValueType ? Activator.CreateInstance(et) : null).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)New(t); foreach (var i in items) l.Add(i); return l;
            }
            var o = current ?? New(t);
            if (!t.IsValueType && !IsEngine(t)) InitFields(o);
            if (v.ValueKind == JsonValueKind.Array)
            {
                var fs = Fields(t); int i = 0;
                foreach (var e in v.EnumerateArray()) if (i < fs.Length) { var f = fs[i++]; f.SetValue(o, Convert(e, f.FieldType, ctx, null)); }
            }
            else Populate(o, v, ctx);
            return o;
        }

        static Object Reference(JsonElement v, Type t, Context ctx)
        {
            if (v.ValueKind == JsonValueKind.Object && ctx?.root != null && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
            {
                var go = Build(v, ctx.root.transform, ctx, "child");
                return t == typeof(GameObject) ? go : go.GetComponent(t) ?? go.AddComponent(t);
            }
            if (v.ValueKind != JsonValueKind.String) return null;
            var path = v.GetString();
            if (ctx?.root != null && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
            {
                var found = ctx.root.transform.Find(path) ?? ctx.root.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == path);
                if (found != null) return t == typeof(GameObject) ? found.gameObject : found.GetComponent(t);
            }
            return Resources.Load(path, t);
        }

        // Prefab placeholder: {"name", "active", "tag", "layer", "components":[{"type","fields"}], "children":[...]}
        internal static GameObject BuildPrefab(JsonElement json, string name)
        {
            var ctx = new Context();
            var go = Build(json, null, ctx, name);
            ctx.root = go;
            for (int i = 0; i < ctx.pending.Count; i++) Populate(ctx.pending[i].target, ctx.pending[i].fields, ctx);
            // a field the placeholder sets to null is one the designer left empty: it isn't wired
            var absent = new HashSet<(object, string)>(ctx.pending.SelectMany(p => p.fields.EnumerateObject()
                .Where(f => f.Value.ValueKind == JsonValueKind.Null).Select(f => (p.target, f.Name))));
            // Unity leaves a serialized GameObject or component field that nobody assigned as a
            // null reference. This stub fills every such field that the placeholder does not list
            // as null, so code that tests such a field for null finds an object.
            foreach (var c in go.GetComponentsInChildren<Component>(true)) Wire(c, c.gameObject, 0, absent);
            return go;
        }

        static GameObject Build(JsonElement json, Transform parent, Context ctx, string name)
        {
            var go = new GameObject(json.TryGetProperty("name", out var n) ? n.GetString() : name, true, true);
            if (parent != null) Attach(go.transform, parent);
            if (json.TryGetProperty("active", out var a)) go.m_activeSelf = a.ValueKind != JsonValueKind.False;
            if (json.TryGetProperty("layer", out var l)) go.layer = l.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(l.GetString()) : l.GetInt32();
            if (json.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var tn = c.GetProperty("type").GetString();
                    var t = FindType(tn) ?? throw new TypeLoadException("Prefab component type not found: " + tn);
                    var comp = typeof(Transform).IsAssignableFrom(t) ? go.transform : go.AddComponent(t);
                    if (c.TryGetProperty("fields", out var fields)) ctx.pending.Add((comp, fields));
                }
            if (json.TryGetProperty("children", out var children))
                foreach (var ch in children.EnumerateArray()) Build(ch, go.transform, ctx, "child");
            return go;
        }

        static void Attach(Transform child, Transform parent) { child.m_parent = parent; parent.m_children.Add(child); }

        // a designer wires every serialized component/GameObject field: unset ones get a blank child (or the ancestor of that type)
        static void Wire(object target, GameObject owner, int depth, HashSet<(object, string)> absent = null)
        {
            if (depth > 6) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (IsEngine(f.DeclaringType) || absent != null && absent.Contains((target, f.Name))) continue;
                var t = f.FieldType;
                var v = f.GetValue(target);
                if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
                {
                    if (!(v as Object)) f.SetValue(target, Blank(t, owner, f.Name, depth));
                }
                else if (t.IsArray || v is IList && t.IsGenericType)
                {
                    var list = (IList)v;
                    var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    for (int i = 0; list != null && i < list.Count; i++)
                    {
                        if (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et)) { if (!(list[i] as Object)) list[i] = Blank(et, owner, f.Name + i, depth); }
                        else if (IsPlainClass(et) || et.IsValueType && !et.IsPrimitive && !et.IsEnum && !IsEngine(et))
                        {
                            var e = list[i] ?? New(et);
                            Wire(e, owner, depth);
                            list[i] = e;
                        }
                    }
                }
                else if (v != null && (IsPlainClass(t) && !typeof(UnityEventBase).IsAssignableFrom(t) || t.IsValueType && !t.IsPrimitive && !t.IsEnum && !IsEngine(t)))
                {
                    Wire(v, owner, depth);
                    if (t.IsValueType) f.SetValue(target, v);
                }
            }
        }

        static Object Blank(Type t, GameObject owner, string fieldName, int depth)
        {
            if (t.IsAbstract && IsEngine(t)) t = Concrete(t);
            if (t == null || t.IsAbstract || t.ContainsGenericParameters) return null;
            var bare = fieldName.TrimStart('_');
            if (bare.StartsWith("m_")) bare = bare.Substring(2);
            // a field named after its engine component type holds the one on the same object
            if (IsEngine(t) && typeof(Component).IsAssignableFrom(t) && string.Equals(bare, t.Name, StringComparison.OrdinalIgnoreCase))
                return owner.GetComponent(t) ?? owner.AddComponent(t);
            if (!IsEngine(t) && t != typeof(GameObject))
                for (var p = owner.transform.m_parent; p != null; p = p.m_parent)
                    if (p.gameObject.GetComponent(t) is Component c) return c;
            var go = new GameObject(bare, true, owner.transform is RectTransform);
            Attach(go.transform, owner.transform);
            if (t == typeof(GameObject)) return go;
            var comp = typeof(Transform).IsAssignableFrom(t) ? go.transform : go.AddComponent(t);
            if (!IsEngine(t)) Wire(comp, go, depth + 1);
            return comp;
        }

        // an abstract engine type (TMP_Text, Graphic...) gets its nearest concrete engine subclass
        static Type Concrete(Type t) => s_engine.GetTypes().Where(x => !x.IsAbstract && t.IsAssignableFrom(x))
            .OrderBy(x => { int d = 0; for (var b = x; b != t; b = b.BaseType) d++; return d; }).ThenBy(x => x.Name, StringComparer.Ordinal).FirstOrDefault();

        // Instantiate: clone the hierarchy, copy serialized fields with references inside the hierarchy remapped
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            // Unity's Instantiate also copies an Object that is neither a GameObject nor a
            // Component, such as a ScriptableObject. Here such an argument fails the cast to
            // Component.
            var src = original as GameObject ?? ((Component)original).gameObject;
            var pairs = new List<(Component, Component)>();
            var root = CloneTree(src, null, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map, 0);
            root.name = src.name + "(Clone)";
            Vector3 pos = src.transform.position, scale = src.transform.lossyScale;
            Quaternion rot = src.transform.rotation;
            if (parent != null) Attach(root.transform, parent);
            if (worldPositionStays && parent != null)
            {
                root.transform.rotation = rot; root.transform.position = pos;
                var ps = parent.lossyScale;
                root.transform.localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            UnityPlayer.Adopt(root);
            if (root.activeInHierarchy) UnityPlayer.ActivationChanged(root, true);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, true, src.transform is RectTransform) { layer = src.layer };
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            foreach (var c in src.m_components)
            {
                var d = c is Transform ? go.transform : go.CreateComponent(c.GetType());
                map[c] = d;
                pairs.Add((c, d));
            }
            if (parent != null) Attach(go.transform, parent);
            foreach (var ch in src.transform.m_children) CloneTree(ch.gameObject, go.transform, map, pairs);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || IsEngine(t) && t.IsValueType) return v;
            if (depth > 10) return null;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)New(t);
                foreach (var e in (IList)v) r.Add(CopyValue(e, map, depth + 1));
                return r;
            }
            // Unity's Instantiate copies a UnityEvent's persistent listeners to the clone. Here
            // the clone gets a new, empty event of the same type.
            if (v is UnityEventBase) return New(t);
            if (!t.IsValueType && !IsSerializable(t)) return v;
            var copy = t.IsValueType ? v : New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
