// Stands in for UnityEngine.Resources and JsonUtility: Resources/ beside the game assembly (.asset JSON, .prefab JSON placeholders, text files, art as blank placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
        static readonly string[] s_textExtensions = { "", ".json", ".txt", ".bytes", ".xml", ".csv" };
        static string root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            var file = Path.Combine(root, path);
            bool any = type == typeof(Object);
            if ((any || type == typeof(TextAsset)) && File.Exists(file)) return Text(file, path);
            if ((any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && File.Exists(file + ".prefab"))
            {
                var go = (GameObject)Cached(file + ".prefab", typeof(GameObject), () => Serializer.BuildPrefab(Parse(file + ".prefab"), Path.GetFileName(path)));
                return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            if ((any || typeof(ScriptableObject).IsAssignableFrom(type)) && File.Exists(file + ".asset"))
                return Cached(file + ".asset", typeof(ScriptableObject), () => LoadAsset(file + ".asset", type, Path.GetFileName(path)));
            if (any || type == typeof(TextAsset))
            {
                var text = s_textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                return text != null ? Text(text, path) : null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
            // art: a blank placeholder
            return Cached(path, type, () => { var o = (Object)Activator.CreateInstance(type, true); o.name = Path.GetFileName(path); return o; });
        }

        static Object Text(string file, string path) => Cached(file, typeof(TextAsset), () => new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(path) });

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            var dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetRelativePath(root, f).Replace('\\', '/'))
                .Select(f => Path.GetExtension(f) is ".prefab" or ".asset" ? f.Substring(0, f.Length - Path.GetExtension(f).Length) : f)
                .Distinct().Select(f => Load(f, type)).Where(o => o && type.IsInstanceOfType(o)).ToArray();
        }

        static Object Cached(string key, Type kind, Func<Object> load)
        {
            if (s_cache.TryGetValue((key, kind), out var o) && o) return o;
            return s_cache[(key, kind)] = load();
        }

        static JsonElement Parse(string file) => JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }).RootElement;

        static Object LoadAsset(string file, Type type, string name)
        {
            var json = Parse(file);
            if (json.TryGetProperty("$type", out var tn) && Serializer.FindType(tn.GetString()) is Type t && type.IsAssignableFrom(t)) type = t;
            if (type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            return ScriptableObject.Create(type, so => { so.name = name; Serializer.Populate(so, json, null); });
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest(() => Load(path, type));
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            var o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
            if (!type.IsValueType) Serializer.InitFields(o);
            FromJsonOverwrite(json, o);
            return o;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var doc = JsonDocument.Parse(json);
            Serializer.Populate(objectToOverwrite, doc.RootElement.Clone(), null);
        }
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint })) Write(w, obj, 0);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }
        static void Write(Utf8JsonWriter w, object v, int depth)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); return;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case Enum e: w.WriteNumberValue(System.Convert.ToInt64(e)); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case Object o when depth > 0: w.WriteStartObject(); w.WriteNumber("instanceID", o.GetInstanceID()); w.WriteEndObject(); return;
                case System.Collections.IList l: w.WriteStartArray(); foreach (var e in l) Write(w, e, depth + 1); w.WriteEndArray(); return;
            }
            if (v.GetType().IsPrimitive) { w.WriteNumberValue(System.Convert.ToDecimal(v)); return; }
            w.WriteStartObject();
            if (depth < 10)
                foreach (var f in Serializer.Fields(v.GetType())) { w.WritePropertyName(f.Name); Write(w, f.GetValue(v), depth + 1); }
            w.WriteEndObject();
        }
    }
}
