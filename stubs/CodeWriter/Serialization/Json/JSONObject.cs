// Stands in for the framework's JSONObject (CodeWriter.Serialization.Json): a mutable JSON value with fields, parsing and stringifying.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CodeWriter.Serialization.Json
{
    public class JSONObject : IEnumerable<KeyValuePair<string, JSONObject>>
    {
        readonly object m_value;
        readonly Dictionary<string, JSONObject> m_fields;

        JSONObject(object value)
        {
            var dict = value as Dictionary<string, object>;
            if (dict == null)
            {
                m_value = value;
                return;
            }
            m_fields = new Dictionary<string, JSONObject>();
            foreach (var pair in dict)
                m_fields[pair.Key] = new JSONObject(pair.Value);
        }

        public static JSONObject CreateObject()
        {
            return new JSONObject(new Dictionary<string, object>());
        }

        public static JSONObject Parse(string text)
        {
            return new JSONObject(JsonTree.Parse(text));
        }

        internal static JSONObject Create(object value)
        {
            return new JSONObject(value);
        }

        internal object value
        {
            get { return m_fields != null ? m_fields.ToDictionary(p => p.Key, p => p.Value == null ? null : p.Value.value) : m_value; }
        }

        public JSONObject this[string key]
        {
            get
            {
                JSONObject field;
                return m_fields != null && m_fields.TryGetValue(key, out field) ? field : null;
            }
        }

        public void AddField(string key, JSONObject value)
        {
            m_fields[key] = value;
        }

        public void AddField(string key, string value)
        {
            m_fields[key] = new JSONObject(value);
        }

        public void RemoveField(string key)
        {
            m_fields.Remove(key);
        }

        public string Stringify()
        {
            return JsonTree.Stringify(value);
        }

        public static explicit operator string(JSONObject json)
        {
            return json == null ? null : JsonTree.To<string>(json.m_value, null);
        }

        public IEnumerator<KeyValuePair<string, JSONObject>> GetEnumerator()
        {
            return (m_fields ?? new Dictionary<string, JSONObject>()).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
