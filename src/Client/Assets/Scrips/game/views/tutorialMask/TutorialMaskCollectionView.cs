using System;
using UnityEngine;

namespace Assets.game.views.tutorialMask {

    public class TutorialMaskCollectionView : LegacyUIView<ITutorialMaskCollectionViewModel> {

        public Entry[] m_entries;

        public TutorialMaskView GetView(string name) {
            if (!gameObject.activeSelf) {
                gameObject.SetActive(true);
            }
            return Array.Find(m_entries, item => item.name == name).view;
        }

        [Serializable]
        public class Entry {
            public string name;
            public TutorialMaskView view;
        }
    }

}
