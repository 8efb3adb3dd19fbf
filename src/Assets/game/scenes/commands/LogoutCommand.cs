/*
 * Logs out of the social service and then out of the game server. The server logout does not start
 * until the social logout future completes.
 */
using CodeWriter.Async;
using CodeWriter.Social;
using CodeWriter.Unity;

namespace Assets.game.scenes.commands
{
    internal sealed class LogoutCommand
    {
        private readonly ISocialManager m_social = Locator.Resolve<ISocialManager>();
        private readonly Assets.game.logic.server.IServer m_server = Locator.Resolve<Assets.game.logic.server.IServer>();

        public LogoutCommand()
        {
        }

        public Future Execute()
        {
            return Future
                .Value()
                .Then(() =>
                {
                    return m_social.LogOut();
                })
                .Then(() =>
                {
                    return m_server.Logout();
                });
        }
    }
}
