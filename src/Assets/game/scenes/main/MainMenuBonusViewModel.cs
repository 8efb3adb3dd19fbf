/*
 * A settable bonus view model: the owner fills timeLeft, ready and onGrab, and the view's OnGrab
 * forwards to onGrab.
 */
using System;
using Assets.game.views.mainMenu;
using CodeWriter.Async;

namespace Assets.game.scenes.main
{
    class MainMenuBonusViewModel : IMainMenuBonusViewModel
    {
        public IAtom<string> timeLeft { get; set; }
        public IAtom<bool> ready { get; set; }
        public Action onGrab { get; set; }

        public void OnGrab()
        {
            onGrab.TryInvoke();
        }
    }
}
