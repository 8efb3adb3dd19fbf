/*
 * User row that shows a name and an avatar, falling back to the prefab's texture when the model
 * has none. An optional action button forwards clicks to the model's callback.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.vkPromo {

    public class VKUserView : LegacyUIView<IVKUserModel> {

        public RawImage m_avatar;
        public TMP_Text m_userName;
        public Button m_actionButton;

        private Texture m_defaultAvatar;

        protected override void Awake() {
            base.Awake();
            m_defaultAvatar = m_avatar.texture;
            // The action button may be left unassigned on the prefab.
            if (m_actionButton) {
                m_actionButton.onClick.AddListener(() => { model.OnActionClick(); });
            }
        }

        protected override void Render() {
            m_userName.text = model.userName.value;
            m_avatar.texture = model.avatar.value ?? m_defaultAvatar;
        }
    }

    public class VKUserModel : IVKUserModel, IHasKey {

        /// <summary>
        /// Keyed view lists use this key to reuse the user's row across renders.
        /// </summary>
        public string key { get; set; }

        public IAtom<string> userName { get; set; }
        public IAtom<Texture2D> avatar { get; set; }

        public void OnActionClick() {
            onActionClick.TryInvoke();
        }

        public System.Action onActionClick { get; set; }
    }
}
