/*
 * Wraps the VK SDK for the VK scenes: the user and friends atoms start from the SDK's current
 * state, Login on success links the token to the server, stores the user and reloads friends,
 * Logout clears both, and GetUserModels turns them into list view models.
 */
using System.Linq;
using Assets.game.logic.server;
using Assets.game.views.vkPromo;
using CodeWriter.Async;
using CodeWriter.Unity;
using UnityEngine;
using VK;

namespace Assets.game.scenes.vkPromo
{
    // the VK sign-in the VK scenes share: the user, the friends playing the game, login linked to the game server
    class VkSession
    {
        private readonly IServer m_server = Locator.Resolve<IServer>();

        /// <summary>
        /// Friends load only when the SDK is already signed in; otherwise the array stays empty
        /// until Login succeeds.
        /// </summary>
        public VkSession()
        {
            user = Atom.Value(VKSdk.user);
            friends = Atom.Value(new VKUser[0]);
            if (VKSdk.isLoggedIn)
                LoadFriends();
        }

        public Atom<VKUser> user { get; private set; }
        public Atom<VKUser[]> friends { get; private set; }

        public void Login()
        {
            VKSdk.Login(success =>
            {
                if (!success)
                    return;

                // The link call is not awaited: a failure is only logged, and the session still
                // takes the user and loads friends.
                m_server.LinkVK(VKSdk.token).Catch(ex => Debug.LogWarning("LinkVK failed: " + ex.Message));
                user.value = VKSdk.user;
                LoadFriends();
            });
        }

        public void Logout()
        {
            VKSdk.Logout();
            user.value = null;
            friends.value = new VKUser[0];
        }

        public IVKUserModel[] GetUserModels(bool withSelf)
        {
            // withSelf puts the signed-in user first; with no user, or withSelf false, only
            // friends are listed, and every avatar atom holds null.
            var users = withSelf && user.value != null ? new[] { user.value }.Concat(friends.value) : friends.value;
            return users.Select(u => (IVKUserModel)new VKUserModel
            {
                key = u.id,
                userName = Atom.Value(u.name),
                avatar = Atom.Value<Texture2D>(null)
            }).ToArray();
        }

        private void LoadFriends()
        {
            // Replaces the friends array with whatever list the SDK passes to the callback.
            VKSdk.GetAppFriends(list => friends.value = list);
        }
    }
}
