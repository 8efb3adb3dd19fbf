/*
 * Leaderboard panel that shows either a login prompt or a user list with global and friends-only
 * tabs. Button clicks go to the model, which passes them on to assignable callbacks. Render reads
 * the loginRequired and global atoms, and Activate and Deactivate bind and unbind the nested user
 * list.
 */
using Assets.game.views.vkPromo;
using CodeWriter.Async;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.game.views.vkPromo {

    public class VKLeaderboardView : LegacyUIAnimatedView<IVkLeaderboardModel> {

        public GameObject m_notLoggedInRoot;
        public Button m_loginButton;

        public GameObject m_loggedInRoot;

        public VKUserListView m_userList;

        public Button m_globalButton;
        public Button m_friendsOnlyButton;

        public VKUserListView userList {
            get { return m_userList; }
        }

        protected override void Awake() {
            base.Awake();
            m_loginButton.onClick.AddListener(() => { model.OnLoginClick(); });
            m_globalButton.onClick.AddListener(() => { model.OnGlobalClick(); });
            m_friendsOnlyButton.onClick.AddListener(() => { model.OnFriendsOnlyClick(); });
        }

        /// <summary>
        /// The list is bound again on each activation and scrolled back to the top.
        /// </summary>
        protected override void Activate() {
            base.Activate();
            m_userList.SetModel(model.userList);
            m_userList.ResetScroll();
        }

        protected override void Deactivate() {
            base.Deactivate();
            m_userList.ResetModel();

        }

        protected override void Render() {
            var loginRequired = model.loginRequired.value;

            m_notLoggedInRoot.SetActive(loginRequired);

            m_loggedInRoot.SetActive(!loginRequired);

            var global = model.global.value;
            // Outside login, the global button is interactable only in friends mode, so its old
            // state matching the new global flag means the tab changed. Example: going from
            // friends (button interactable, true) to global (true) resets the scroll.
            if (m_globalButton.interactable == global) {
                m_userList.ResetScroll();
            }
            // Each tab button is enabled only when switching to that tab is possible, and neither
            // is enabled while login is required.
            m_globalButton.interactable = !global && !loginRequired;
            m_friendsOnlyButton.interactable = global && !loginRequired;
        }
    }

    public class VkLeaderboardModel : IVkLeaderboardModel {

        public IAtom<bool> loginRequired { get; set; }
        public IAtom<bool> global { get; set; }
        public IVKUserListModel userList { get; set; }

        public void OnLoginClick() {
            onLoginClick.TryInvoke();
        }

        public void OnGlobalClick() {
            onGlobalClick.TryInvoke();
        }

        public void OnFriendsOnlyClick() {
            onFriendsOnlyClick.TryInvoke();
        }

        public System.Action onLoginClick { get; set; }
        public System.Action onFriendsOnlyClick { get; set; }
        public System.Action onGlobalClick { get; set; }
    }
}
