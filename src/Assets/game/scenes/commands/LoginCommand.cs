/*
 * Signs the user in to the social service, fetches its token and authenticates with the game
 * server using that token. If the server reports that user data changed there and the lock is
 * enabled, a single-button alert is shown and the application quits once the alert is answered.
 * Social errors coded Cancelled or Internal are swallowed, so the command completes normally for
 * them; other failures are not caught here.
 */
using CodeWriter.Async;
using CodeWriter.Social;
using CodeWriter.Unity;
using UnityEngine;
using Localization = CodeWriter.Localization;

namespace Assets.game.scenes.commands
{
    internal sealed class LoginCommand
    {
        private readonly ISocialManager m_social = Locator.Resolve<ISocialManager>();
        private readonly Assets.game.logic.server.IServer m_server = Locator.Resolve<Assets.game.logic.server.IServer>();
        private readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();

        /// <summary>
        /// Defaults to true, so unless SetShowLock(false) is called, a server-side data change
        /// forces the quit alert.
        /// </summary>
        private bool m_showLock = true;
        /// <summary>
        /// Passed straight to Authenticate; it is false unless SetSilent(true) is called.
        /// </summary>
        private bool m_silent;

        public LoginCommand SetSilent(bool silent)
        {
            m_silent = silent;
            return this;
        }

        public LoginCommand SetShowLock(bool showLock)
        {
            m_showLock = showLock;
            return this;
        }

        public Future Execute()
        {
            return
                Future
                    .Value()
                    .Then(() =>
                    {
                        return m_social.Authenticate(m_silent);
                    })
                    .Then(() =>
                    {
                        return m_social.GetToken();
                    })
                    .Then(token =>
                    {
                        return m_server.AuthGooglePlay(token);
                    })
                    .Then(() =>
                    {
                        if (!m_server.isUserDataChangedOnServer)
                        {
                            return Future.Value();
                        }

                        // With the lock off, changed server data is ignored here and login
                        // completes.
                        if (!m_showLock)
                        {
                            return Future.Value();
                        }
                        
                        var title = Localization.Localization.Localize("RESTOREPROGRESSDELAYED_TITLE");
                        var desc = Localization.Localization.Localize("RESTOREPROGRESSDELAYED_DESC");
                        var ok = Localization.Localization.Localize("RESTOREPROGRESSDELAYED_OK");
                        // Passes null as the negative label, so the alert offers only the ok text
                        // before quitting.
                        return
                            m_router
                                .Alert(title, desc, false, ok, null)
                                .Then(b =>
                                {
                                    Application.Quit();
                    				return Future.Infitite();
                                });
                    })
                    .Catch<SocialException>(ex => { }, ex => ex.ErrorCode == SocialErrorCode.Cancelled)
                    .Catch<SocialException>(ex => { }, ex => ex.ErrorCode == SocialErrorCode.Internal);
        }

        private static string GetSocialNetworkLocalizedString()
        {
            return Localization.Localization.Localize("GOOGLEPLAY");
        }
    }
}
