// Stands in for OEPFramework's RawNode: a read-only view over parsed JSON config with typed getters that give defaults for missing keys.
using System;
using System.Collections.Generic;
using CodeWriter.Serialization.Json;

namespace OEPFramework
{
    public class RawNode
    {
        readonly object m_value;

        public RawNode(object value)
        {
            m_value = value;
        }

        public static RawNode Parse(string json)
        {
            return new RawNode(JsonTree.Parse(json));
        }

        public Dictionary<string, object> dictionary
        {
            get { return m_value as Dictionary<string, object> ?? new Dictionary<string, object>(); }
        }

        public List<object> array
        {
            get { return m_value as List<object> ?? new List<object>(); }
        }

        object Field(string key)
        {
            object value;
            var dict = m_value as Dictionary<string, object>;
            return dict != null && dict.TryGetValue(key, out value) ? value : null;
        }

        object Required(string key)
        {
            var value = Field(key);
            if (value == null)
                throw new KeyNotFoundException("Config key not found: " + key);
            return value;
        }

        public int GetInt(string key) { return JsonTree.To(Required(key), 0); }
        public int GetInt(string key, int def) { return JsonTree.To(Field(key), def); }
        public float GetFloat(string key) { return JsonTree.To(Required(key), 0f); }
        public float GetFloat(string key, float def) { return JsonTree.To(Field(key), def); }
        public string GetString(string key) { return JsonTree.To<string>(Required(key), null); }
        public string GetString(string key, string def) { return JsonTree.To(Field(key), def); }
        public bool GetBool(string key, bool def) { return JsonTree.To(Field(key), def); }

        public string[] GetStringArray(string key)
        {
            return GetArray(key, n => JsonTree.To<string>(n.m_value, null));
        }

        public int[] GetIntArray(string key)
        {
            return GetArray(key, n => JsonTree.To(n.m_value, 0));
        }

        public T[] GetArray<T>(string key, Func<RawNode, T> create)
        {
            var list = Field(key) as List<object>;
            if (list == null)
                return null;
            var result = new T[list.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = create(new RawNode(list[i]));
            return result;
        }

        public Dictionary<string, T> GetDictionary<T>(string key, Func<string, RawNode, T> create)
        {
            var dict = Field(key) as Dictionary<string, object>;
            if (dict == null)
                return null;
            var result = new Dictionary<string, T>();
            foreach (var pair in dict)
                result[pair.Key] = create(pair.Key, new RawNode(pair.Value));
            return result;
        }

        public RawNode GetNode(string path, char separator)
        {
            object value = m_value;
            foreach (var key in path.Split(separator))
            {
                var dict = value as Dictionary<string, object>;
                if (dict == null || !dict.TryGetValue(key, out value))
                    return new RawNode(null);
            }
            return new RawNode(value);
        }

        public RawNode GetNode(int index)
        {
            var list = m_value as List<object>;
            return new RawNode(list != null && index >= 0 && index < list.Count ? list[index] : null);
        }
    }
}
