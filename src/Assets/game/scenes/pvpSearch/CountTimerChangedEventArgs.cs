/*
 * Event data carrying the count-up timer's current value after each tick.
 */
using System;

namespace Assets.game.scenes.pvpSearch
{
    public class CountTimerChangedEventArgs : EventArgs
    {
        public CountTimerChangedEventArgs(int time)
        {
            Time = time;
        }

        public int Time { get; private set; }
    }
}
