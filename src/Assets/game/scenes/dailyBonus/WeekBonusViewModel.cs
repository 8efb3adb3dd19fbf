/*
 * Plain view model for the week bonus screen. It holds settable atoms filled by the scene and a
 * click handler that forwards to onGrab through TryInvoke.
 */
using System;
using Assets.game.views.weekBonus;
using Assets.game.views.weekBonus.items;
using CodeWriter.Async;

namespace Assets.game.scenes.dailyBonus
{
    class WeekBonusViewModel : IWeekBonusViewModel
    {
        public IAtom<IWeekBonusItemViewModel[]> items { get; set; }

        public IAtom<bool> canGrab { get; set; }

        public IAtom<string> timeLeft { get; set; }

        public Action onGrab { get; set; }


        public void OnGrabClick()
        {
            onGrab.TryInvoke();
        }
    }
}
