// Stands in for the framework's file storage (CodeWriter.Storage.Json): one JSON document in an XOR-encrypted file, written on Save.
using System;
using System.IO;
using System.Text;
using CodeWriter.Security.Crypt;
using CodeWriter.Serialization.Json;

namespace CodeWriter.Storage.Json
{
    public class JsonFileStorage : IStorage
    {
        readonly string m_path;
        readonly XorCrypt m_crypt;
        JSONObject m_data;

        public event Action dataSaved;

        public JsonFileStorage(string path, XorCrypt crypt)
        {
            m_path = path;
            m_crypt = crypt;
            m_data = JSONObject.CreateObject();
            if (File.Exists(path))
            {
                try { m_data = JSONObject.Parse(Encoding.UTF8.GetString(m_crypt.Apply(File.ReadAllBytes(path)))); }
                catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
            }
        }

        public JSONObject GetData() { return m_data; }
        public void SetData(JSONObject data) { m_data = data ?? JSONObject.CreateObject(); }

        object Get(string key)
        {
            var field = m_data[key];
            return field == null ? null : field.value;
        }

        void Set(string key, object value)
        {
            m_data.AddField(key, JSONObject.Create(value));
        }

        public int GetInt(string key, int defaultValue) { return JsonTree.To(Get(key), defaultValue); }
        public void SetInt(string key, int value) { Set(key, (long)value); }
        public float GetFloat(string key, float defaultValue) { return JsonTree.To(Get(key), defaultValue); }
        public void SetFloat(string key, float value) { Set(key, (double)value); }
        public string GetString(string key, string defaultValue) { return JsonTree.To(Get(key), defaultValue); }
        public void SetString(string key, string value) { Set(key, value); }
        public bool HasKey(string key) { return m_data[key] != null; }
        public void DeleteAll() { m_data = JSONObject.CreateObject(); }

        public void Save()
        {
            var dir = Path.GetDirectoryName(m_path);
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllBytes(m_path, m_crypt.Apply(Encoding.UTF8.GetBytes(m_data.Stringify())));
            if (dataSaved != null)
                dataSaved();
        }
    }
}
