/*
 * Shows a VK leaderboard from its own VkSession: with no VK user signed in the view asks for
 * login, and a global flag, switched by two buttons, picks which users the list holds.
 */
using Assets.game.views.vkPromo;
using CodeWriter.Async;

namespace Assets.game.scenes.vkPromo
{
    class VkLeaderboardScene : SingleViewScene<VKLeaderboardView, IVkLeaderboardModel>
    {
        private readonly VkSession m_session = new VkSession();
        /// <summary>
        /// Starts true, so the list first includes the signed-in user ahead of friends.
        /// </summary>
        private readonly Atom<bool> m_global = Atom.Value(true);

        public VkLeaderboardScene()
        {
            CreateView(Defines.UI.VkLeaderboard, new VkLeaderboardModel
            {
                loginRequired = Atom.Func(() => m_session.user.value == null),
                global = m_global,
                // everyone known (the player and friends playing) or the friends only
                userList = new VKUserListModel { users = Atom.Func(() => m_session.GetUserModels(m_global.value)) },
                onLoginClick = m_session.Login,
                onGlobalClick = () => m_global.value = true,
                onFriendsOnlyClick = () => m_global.value = false
            });
        }

        /// <summary>
        /// Back button shown, gold and ticket counters hidden for this scene.
        /// </summary>
        protected override bool? backButtonVisible { get { return true; } }
        protected override bool? goldVisible { get { return false; } }
        protected override bool? ticketsVisible { get { return false; } }
    }
}
