/*
 * Models two screens built around one user list. The promo screen has login, logout, grab and
 * group callbacks, user name and avatar-texture atoms, and quest texts. The leaderboard switches
 * between global and friends-only lists. Both use IVKUserListModel, whose users are keyed models
 * with a name, an avatar texture and an action callback, and whose OnScrollToEnd is the callback
 * for reaching the end of the list.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.vkPromo {
    public interface IVkPromoModel {
        IAtom<bool> loginRequired { get; }
        IAtom<bool> canGrab { get; }
        IAtom<string> questMessage { get; }
        IAtom<string> questCounter { get; }
        IAtom<string> userName { get; }
        IAtom<Texture2D> userAvatar { get; }
        IVKUserListModel userList { get; }
        void OnLoginClick();
        void OnGrabClick();
        void OnLogoutClick();
        void OnKnifeGroupClick();
        void OnVkGroupClick();
    }

    public interface IVkLeaderboardModel {
        IAtom<bool> loginRequired { get; }
        IAtom<bool> global { get; }
        IVKUserListModel userList { get; }
        void OnLoginClick();
        void OnGlobalClick();
        void OnFriendsOnlyClick();
    }

    public interface IVKUserListModel {
        IAtom<IVKUserModel[]> users { get; }
        void OnScrollToEnd();
    }

    public interface IVKUserModel : IHasKey {
        IAtom<string> userName { get; }
        IAtom<Texture2D> avatar { get; }
        void OnActionClick();
    }
}
