/*
 * Promo panel that switches between a login prompt and a logged-in area. The logged-in area holds
 * a grab section, quest texts, the user's avatar and name, and a nested user list. Awake wires
 * five buttons to model methods, each of which invokes one assignable callback. Render copies the
 * model's atoms into the widgets, and Activate and Deactivate bind and unbind the user list.
 */
using CodeWriter.Async;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.vkPromo {

    public class VKPromoView : LegacyUIAnimatedView<IVkPromoModel> {

        [Header("Not Logged In")] public GameObject m_notLoggedInRoot;
        public Button m_loginButton;

        public GameObject m_loggedInRoot;

        [Header("Roots")] public GameObject m_grabRoot;

        [Header("Buttons")] public Button m_grabButton;
        public Button m_logoutButton;
        public Button m_groupKnifeButton;
        public Button m_groupVkButton;

        public TMP_Text m_questMessage;
        public TMP_Text m_questCounterText;

        public RawImage m_userAvatar;
        public TMP_Text m_userName;

        public VKUserListView m_userList;

        private Texture m_defaultUserAvatar;

        public VKUserListView userList {
            get { return m_userList; }
        }

        protected override void Awake() {
            base.Awake();
            // The avatar texture set on the prefab is kept as the fallback Render uses while the
            // model has no avatar.
            m_defaultUserAvatar = m_userAvatar.texture;
            m_loginButton.onClick.AddListener(() => { model.OnLoginClick(); });
            m_grabButton.onClick.AddListener(() => { model.OnGrabClick(); });
            m_logoutButton.onClick.AddListener(() => { model.OnLogoutClick(); });
            m_groupKnifeButton.onClick.AddListener(() => { model.OnKnifeGroupClick(); });
            m_groupVkButton.onClick.AddListener(() => { model.OnVkGroupClick(); });
        }

        protected override void Activate() {
            base.Activate();
            m_userList.SetModel(model.userList);
            // The list is bound again on each activation and scrolled back to the top.
            m_userList.ResetScroll();
        }

        protected override void Deactivate() {
            base.Deactivate();
            m_userList.ResetModel();
        }

        protected override void Render() {
            // Both roots are set from the same flag, so exactly one of them is active.
            m_notLoggedInRoot.SetActive(model.loginRequired.value);

            m_loggedInRoot.SetActive(!model.loginRequired.value);

            m_grabRoot.SetActive(model.canGrab.value);

            m_questMessage.text = model.questMessage.value;
            m_questCounterText.text = model.questCounter.value;

            m_userName.text = model.userName.value;
            // A null userAvatar restores the prefab texture instead of leaving the previous user's
            // picture.
            m_userAvatar.texture = model.userAvatar.value ?? m_defaultUserAvatar;

        }
    }

    /// <summary>
    /// Holds atoms and callbacks assigned by its owner. Each On...Click method invokes one
    /// callback, and the two group methods use reordered names: OnVkGroupClick calls
    /// onGroupVkClick, and OnKnifeGroupClick calls onGroupKnifeClick.
    /// </summary>
    public class VkPromoModel : IVkPromoModel {

        public IAtom<bool> loginRequired { get; set; }
        public IAtom<bool> canGrab { get; set; }
        public IAtom<string> questMessage { get; set; }
        public IAtom<string> questCounter { get; set; }
        public IAtom<string> userName { get; set; }
        public IAtom<Texture2D> userAvatar { get; set; }
        public IVKUserListModel userList { get; set; }

        public void OnLoginClick() {
            onLoginClick.TryInvoke();
        }

        public void OnGrabClick() {
            onGrabClick.TryInvoke();
        }

        public void OnLogoutClick() {
            onLogoutClick.TryInvoke();
        }

        public void OnVkGroupClick() {
            onGroupVkClick.TryInvoke();
        }

        public void OnKnifeGroupClick() {
            onGroupKnifeClick.TryInvoke();
        }

        public System.Action onLoginClick { get; set; }
        public System.Action onGrabClick { get; set; }
        public System.Action onLogoutClick { get; set; }
        public System.Action onGroupKnifeClick { get; set; }
        public System.Action onGroupVkClick { get; set; }
    }
}
