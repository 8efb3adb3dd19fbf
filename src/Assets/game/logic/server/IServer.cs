/*
 * Server calls for sign-in, VK linking, logout and user data sync, each returning a Future, plus a
 * changed-on-server flag.
 */
using CodeWriter.Async;

namespace Assets.game.logic.server {
    public interface IServer {
        bool isUserDataChangedOnServer { get; }

        Future AuthGooglePlay(string token);
        Future LinkVK(string token);
        Future Logout();
        Future DownloadUserData();
        Future UploadUserData();
    }
}
