/*
 * Tracks which tutorial steps are complete, storing a 0/1 flag per key in the local storage
 * service. Get creates at most one Item per key and caches it. Each Item reads its flag from
 * storage on every access.
 */
using System.Collections.Generic;
using CodeWriter.Logging;
using CodeWriter.Storage;
using CodeWriter.Unity;

namespace Assets.game.logic.tutorial {
    class Tutorial {
        private readonly IStorage m_localStorage = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);
        private readonly Dictionary<string, Item> m_items = new Dictionary<string, Item>();

        public Tutorial() {
        }

        public Item Get(string key) {
            Item item;
            if (!m_items.TryGetValue(key, out item))
                m_items.Add(key, item = new Item(m_localStorage, key));
            return item;
        }

        private static readonly ILog m_log = LogManager.GetLogger(typeof(Tutorial));

        public class Item {
            private readonly IStorage m_localStorage;
            private readonly string m_key;

            public Item(IStorage localStorage, string key) {
                m_localStorage = localStorage;
                // The prefix keeps these flags apart from other keys in the same storage; key
                // intro is stored as Tutor.intro.
                m_key = "Tutor." + key;
            }

            public bool completed {
                // Any stored value other than 1 counts as not completed.
                get { return m_localStorage.GetInt(m_key, 0) == 1; }
                private set { m_localStorage.SetInt(m_key, value ? 1 : 0); }
            }

            public void Complete() {
                // Repeat calls return early, so the log line appears once per completion.
                if (completed)
                    return;

                completed = true;
                m_log.DebugFormat("Tutorial {0} completed", m_key);
            }
        }
    }
}
