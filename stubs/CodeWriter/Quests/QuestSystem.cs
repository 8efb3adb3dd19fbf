// Stands in for the framework's quest system (CodeWriter.Quests): quests counting named properties under filters, reset by tags, progress kept in storage as atoms.
using System;
using System.Collections.Generic;
using CodeWriter.Async;
using CodeWriter.Storage;
using UnityEngine;

namespace CodeWriter.Quests
{
    public class QuestSystemSettings : ScriptableObject
    {
        [SerializeField] QuestSettings[] m_quests;

        public QuestSettings[] quests { get { return m_quests ?? new QuestSettings[0]; } }
    }

    [Serializable]
    public class QuestSettings
    {
        public string key;
        public string localization;
        public string property;
        public int target;
        public string[] filters;
        public string[] tags;
    }

    public class Quest
    {
        readonly Atom<int> m_value;
        readonly Atom<int> m_unlocked;

        internal Quest(QuestSettings settings, IStorage storage)
        {
            this.settings = settings;
            m_value = StoredInt(storage, "Quests." + settings.key + ".value");
            m_unlocked = StoredInt(storage, "Quests." + settings.key + ".unlocked");
        }

        public QuestSettings settings { get; private set; }

        public int target { get { return settings.target; } }

        public int value
        {
            get { return m_value.value; }
            private set { m_value.value = value; }
        }

        public bool unlocked
        {
            get { return m_unlocked.value != 0; }
            private set { m_unlocked.value = value ? 1 : 0; }
        }

        // a number kept in storage, read as an atom: what is computed from it recomputes when it changes
        static Atom<int> StoredInt(IStorage storage, string key)
        {
            return Atom.New<int>(next => {
                if (next.hasValue)
                    storage.SetInt(key, next.value);
                return storage.GetInt(key, 0);
            });
        }

        public void Reset()
        {
            value = 0;
            unlocked = false;
        }

        public void Complete()
        {
            value = Math.Max(value, target);
            unlocked = true;
        }

        internal void Increment(int amount, string[] filters)
        {
            if (unlocked)
                return;
            if (settings.filters != null)
                foreach (var filter in settings.filters)
                    if (!string.IsNullOrEmpty(filter) && (filters == null || Array.IndexOf(filters, filter) < 0))
                        return;
            value += amount;
            if (value >= target)
                unlocked = true;
        }

        internal void ResetProgress()
        {
            if (!unlocked)
                value = 0;
        }
    }

    public class QuestSystem
    {
        readonly List<Quest> m_quests = new List<Quest>();

        public QuestSystem(QuestSystemSettings settings, IStorage storage)
        {
            foreach (var quest in settings.quests)
                m_quests.Add(new Quest(quest, storage));
        }

        public IList<Quest> quests { get { return m_quests; } }

        public void IncrementProperty(string property, int amount, string[] filters = null)
        {
            foreach (var quest in m_quests)
                if (quest.settings.property == property)
                    quest.Increment(amount, filters);
        }

        public void ResetQuests(string tag)
        {
            foreach (var quest in m_quests)
                if (quest.settings.tags != null && Array.IndexOf(quest.settings.tags, tag) >= 0)
                    quest.ResetProgress();
        }
    }
}
