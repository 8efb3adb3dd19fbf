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
            // Unity's Resources.Load gives null for any path that has no asset. Here a missing
            // path asked for as a concrete type other than those listed falls through to the next
            // line and gets a new blank instance.
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract) return null;
            // art: a blank placeholder
            return Cached(path, type, () => { var o = (Object)Activator.CreateInstance(type, true); o.name = Path.GetFileName(path); return o; });
        }

        static Object Text(string file, string path) => Cached(file, typeof(TextAsset), () => new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(path) });

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).OfType<T>().ToArray();
        static Object[] LoadAll(string path, Type type)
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

        public static ResourceRequest LoadAsync(string path) => new ResourceRequest(() => Load(path, typeof(Object)));
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            // Unity's JsonUtility.FromJson throws for a type derived from MonoBehaviour or
            // ScriptableObject. This stub creates any T through its parameterless constructor,
            // public or not.
            var o = Activator.CreateInstance(typeof(T), true);
            if (!typeof(T).IsValueType) Serializer.InitFields(o);
            FromJsonOverwrite(json, o);
            return (T)o;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using var doc = JsonDocument.Parse(json);
            Serializer.Populate(objectToOverwrite, doc.RootElement.Clone(), null);
        }
    }
}
