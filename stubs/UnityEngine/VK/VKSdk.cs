// Stand-in for the VK sign-in SDK plug-in: signs in one local VK user, who has no friends playing the game.
using System;

namespace VK
{
    public sealed class VKUser
    {
        public string id;
        public string name;
    }

    public static class VKSdk
    {
        public static VKUser user { get; private set; }
        public static string token { get; private set; }

        public static bool isLoggedIn
        {
            get { return user != null; }
        }

        public static void Login(Action<bool> onComplete)
        {
            user = new VKUser { id = "1", name = Environment.UserName };
            token = "vk" + Guid.NewGuid().ToString("N");
            onComplete(true);
        }

        public static void Logout()
        {
            user = null;
            token = null;
        }

        public static void GetAppFriends(Action<VKUser[]> onComplete)
        {
            onComplete(new VKUser[0]);
        }
    }
}
