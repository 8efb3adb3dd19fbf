// Stands in for the framework's key-value storage (CodeWriter.Storage): IStorage and the PlayerPrefs-backed PlayerPrefsStorage.
using UnityEngine;

namespace CodeWriter.Storage
{
    public interface IStorage
    {
        int GetInt(string key, int defaultValue);
        void SetInt(string key, int value);
        float GetFloat(string key, float defaultValue);
        void SetFloat(string key, float value);
        string GetString(string key, string defaultValue);
        void SetString(string key, string value);
        bool HasKey(string key);
        void DeleteAll();
        void Save();
    }

    public class PlayerPrefsStorage : IStorage
    {
        public int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
        public void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
        public float GetFloat(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }
        public void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
        public string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
        public void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
        public bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
        public void DeleteAll() { PlayerPrefs.DeleteAll(); }
        public void Save() { PlayerPrefs.Save(); }
    }
}
