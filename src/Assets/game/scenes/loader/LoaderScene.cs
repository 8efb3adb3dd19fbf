using System;
using Assets.game.views.loader;
using CodeWriter.Async;

namespace Assets.game.scenes.loader
{
    class LoaderScene : SingleViewScene<LoaderView, LoaderViewModel>
    {
        public LoaderScene()
        {
            CreateView(Defines.UI.Loader, new LoaderViewModel());
        }

        public Future Load(Func<Action<float>, Future> action)
        {
            // the view shows no progress, so the callback only takes it
            return Future.Run(() => action(progress => { }));
        }
    }
}
