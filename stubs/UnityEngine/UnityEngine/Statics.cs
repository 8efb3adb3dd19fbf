// Stands in for Unity's Time, Application, Screen, Debug, PlayerPrefs and Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Time
    {
        internal static float s_fixedTime;
        internal static bool s_inFixedStep;
        static float s_deltaTime, s_unscaledDeltaTime;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Unity reads the real clock for realtimeSinceStartup. Here it grows only by the step
        /// lengths passed to Advance.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float deltaTime => s_inFixedStep ? fixedDeltaTime : s_deltaTime;
        public static float unscaledDeltaTime => s_unscaledDeltaTime;
        /// <summary>
        /// These are Unity's default values, which a Unity project can change. Here both are
        /// constants.
        /// </summary>
        internal const float fixedDeltaTime = 0.02f, maximumDeltaTime = 0.3333333f;
        internal static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            s_unscaledDeltaTime = dt;
            s_deltaTime = Math.Min(dt, maximumDeltaTime);
            time += s_deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Log(string message, string stack, LogType type) => logMessageReceived?.Invoke(message, stack, type);

        public static string productName => "Toon Knife";
        public static string identifier => "com.DefaultCompany.ToonKnife";
        public static string version => "1.0";
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "DefaultCompany", productName);
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static readonly List<string> openedUrls = new List<string>();
        /// <summary>
        /// Unity opens the URL. This stub only records it and logs it.
        /// </summary>
        public static void OpenURL(string url) { openedUrls.Add(url); Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() => UnityPlayer.RequestQuit();
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real display size. Here it is always 1080 by 1920.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine(type == LogType.Log ? text : $"{type}: {text}");
            Application.Log(text, "", type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> s_values;
        static string s_file;

        static Dictionary<string, string> values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_values == null || file != s_file)
                {
                    s_file = file;
                    s_values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return s_values;
            }
        }
        /// <summary>
        /// Unity keeps changes in memory until Save is called or the application quits. Here every
        /// Set and DeleteAll writes the file at once.
        /// </summary>
        static void Set(string key, string value) { values[key] = value; Save(); }
        static string Get(string key, char kind) => values.TryGetValue(key, out var v) && v.Length > 1 && v[0] == kind ? v.Substring(2) : null;

        public static void SetInt(string key, int value) => Set(key, "i:" + value);
        public static void SetFloat(string key, float value) => Set(key, "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static int GetInt(string key, int defaultValue) => Get(key, 'i') is string s ? int.Parse(s) : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Get(key, 'f') is string s ? float.Parse(s, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() { values.Clear(); Save(); }
        public static void Save()
        {
            if (s_values == null) return;
            File.WriteAllText(s_file, JsonSerializer.Serialize(s_values));
        }
    }
}
