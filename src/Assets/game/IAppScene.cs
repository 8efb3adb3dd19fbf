/*
 * Extends IScene with a way to receive the App and a Back action for the scene.
 */
using Assets.game.app;
using CodeWriter.Unity;

namespace Assets.game
{
    internal interface IAppScene : IScene
    {
        void SetApp(App app);
        void Back();
    }
}
