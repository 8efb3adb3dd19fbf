// Stands in for the framework's localization settings asset (CodeWriter.Localization.LocalizationSettings): one string table per language.
using System;
using UnityEngine;

namespace CodeWriter.Localization
{
    public class LocalizationSettings : ScriptableObject
    {
        [SerializeField] string m_defaultLocale = "en";
        [SerializeField] LocalizationTable[] m_tables;

        public string defaultLocale { get { return m_defaultLocale; } }
        public LocalizationTable[] tables { get { return m_tables; } }
    }

    [Serializable]
    public class LocalizationTable
    {
        public string locale;
        public LocalizationEntry[] entries;
    }

    [Serializable]
    public class LocalizationEntry
    {
        public string key;
        public string value;
    }
}
