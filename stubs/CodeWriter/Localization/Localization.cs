// Stands in for the framework's localization (CodeWriter.Localization): string tables per language from a settings asset, "{name}" parameters.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CodeWriter.Localization
{
    public static class Localization
    {
        const string LocaleKey = "Localization.locale";

        static LocalizationSettings s_settings;
        static Dictionary<string, string> s_table = new Dictionary<string, string>();
        static Dictionary<string, string> s_fallback = new Dictionary<string, string>();

        public static string currentLocale { get; private set; }

        public static void Initialize(LocalizationSettings settings)
        {
            s_settings = settings;
            s_fallback = Table(settings.defaultLocale);
            SetLocale(PlayerPrefs.GetString(LocaleKey, settings.defaultLocale));
        }

        public static void SetLocale(string locale)
        {
            currentLocale = locale;
            s_table = Table(locale);
            PlayerPrefs.SetString(LocaleKey, locale);
        }

        public static string Localize(this string key, params object[] nameValuePairs)
        {
            string text;
            if (key == null || !s_table.TryGetValue(key, out text) && !s_fallback.TryGetValue(key, out text))
                text = key;
            for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
                text = text.Replace("{" + nameValuePairs[i] + "}", Convert.ToString(nameValuePairs[i + 1]));
            return text;
        }

        static Dictionary<string, string> Table(string locale)
        {
            var table = new Dictionary<string, string>();
            if (s_settings != null && s_settings.tables != null)
                foreach (var t in s_settings.tables)
                    if (t.locale == locale && t.entries != null)
                        foreach (var e in t.entries)
                            table[e.key] = e.value;
            return table;
        }
    }
}
