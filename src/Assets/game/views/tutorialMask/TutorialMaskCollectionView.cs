/*
 * Pooled collection of named tutorial masks that callers look up by name; a lookup activates the
 * collection, and deactivation unbinds every mask's model.
 */
using System;
using UnityEngine;

namespace Assets.game.views.tutorialMask {

    public class TutorialMaskCollectionView : LegacyUIView<ITutorialMaskCollectionViewModel> {

        public Entry[] m_entries;

        public TutorialMaskView GetView(string name) {
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }
            // A name with no matching entry makes Array.Find return null, and the .view access
            // then throws NullReferenceException.
            return Array.Find(m_entries, item => item.name == name).view;
        }

        // back in the pool: its masks are free for the next scene
        protected override void Deactivate() {
            base.Deactivate();
            foreach (var entry in m_entries) entry.view.ResetModel();
        }

        [Serializable]
        public class Entry {
            public string name;
            public TutorialMaskView view;
        }
    }

}
