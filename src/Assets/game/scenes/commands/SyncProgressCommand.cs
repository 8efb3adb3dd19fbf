/*
 * Settles user data when the server reports a change there. The positive button downloads the
 * server copy, and any other answer uploads the local copy over it. With no change reported, it
 * completes at once without an alert.
 */
using CodeWriter.Async;
using CodeWriter.Unity;
using Localization = CodeWriter.Localization;

namespace Assets.game.scenes.commands
{
    internal sealed class SyncProgressCommand
    {
        private readonly Assets.game.logic.server.IServer m_server = Locator.Resolve<Assets.game.logic.server.IServer>();
        private readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();

        public SyncProgressCommand()
        {
        }

        public Future Execute()
        {
            return
                Future
                    .Run(() =>
                    {
                        if(!m_server.isUserDataChangedOnServer)
                        {
                            return Future.Value();
                        }

                        var title = Localization.Localization.Localize("RESTOREPROGRESS_TITLE");
                        var desc = Localization.Localization.Localize("RESTOREPROGRESS_DESC");
                        var ok = Localization.Localization.Localize("RESTOREPROGRESS_OK");
                        var no = Localization.Localization.Localize("RESTOREPROGRESS_NO");

                        return 
                            m_router.Alert(title, desc, false, ok, no).Then(button =>
                            {
                                if (button == AlertButton.Positive)
                                {
                                    return m_server.DownloadUserData();
                                }
                                else
                                {
                                    // Any button other than Positive keeps the local progress by
                                    // uploading it to the server.
                                    return m_server.UploadUserData();
                                }
                            });
                    });
        }
    }
}
