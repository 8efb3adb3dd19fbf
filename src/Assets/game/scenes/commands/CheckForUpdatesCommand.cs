/*
 * Asks the web config whether a newer version exists and, if so, shows a localized update alert.
 * Choosing the positive button opens the update link and quits the application. When the config is
 * not a WebConfig, no update is reported, or the user picks the other button, the returned future
 * completes right away.
 */
using CodeWriter.Async;
using CodeWriter.Config;
using CodeWriter.Config.Web;
using CodeWriter.Unity;
using UnityEngine;
using Localization = CodeWriter.Localization;

namespace Assets.game.scenes.commands
{
    internal sealed class CheckForUpdatesCommand
    {
        private readonly IConfig m_config = Locator.Resolve<IConfig>();
        private readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();
        
        /// <summary>
        /// Comes from the constructor and is opened only after the user accepts the update alert.
        /// </summary>
        private readonly string m_updateLink;

        public CheckForUpdatesCommand(string updateLink)
        {
            m_updateLink = updateLink;
        }

        public Future Execute()
        {
            // Only a WebConfig can check the version, so any other IConfig skips the check
            // entirely.
            var webConfig = m_config as WebConfig;
            if (webConfig == null)
            {
                return Future.Value();
            }

            return
                webConfig.CheckVersion().Then(updateAvailable =>
                {
                    if (updateAvailable)
                    {
                        var title = Localization.Localization.Localize("GAMEUPDATE_POPUP_TITLE");
                        var desc = Localization.Localization.Localize("GAMEUPDATE_POPUP_DESC");
                        var ok = Localization.Localization.Localize("GAMEUPDATE_POPUP_OK");
                        var no = Localization.Localization.Localize("GAMEUPDATE_POPUP_NO");

                        return m_router.Alert(title, desc, false, ok, no).Then(button =>
                        {
                            if (button == AlertButton.Positive)
                            {
                                // The store link is opened before Quit so the update page is
                                // requested while the app is still running.
                                Application.OpenURL(m_updateLink);
                                Application.Quit();
                                return Future.Infitite();
                            }
                            else
                            {
                                return Future.Value();
                            }
                        });
                    }
                    else
                    {
                        return Future.Value();
                    }
                });
        }
    }
}
