/*
 * Classifies a bonus day against the current day. With current 2, day 2 is Today, 3 is Tomorrow, 1
 * is Earlier and 5 is Later.
 */
using Assets.game.views.weekBonus;

namespace Assets.game.scenes.dailyBonus
{
    static class WeekBonusItemStateUtils
    {
        public static WeekBonusItemState GetWeekBonusItemState(int day, int current)
        {
            if (current == day) return WeekBonusItemState.Today;
            if (current + 1 == day) return WeekBonusItemState.Tomorrow;
            if (day < current) return WeekBonusItemState.Earlier;
            return WeekBonusItemState.Later;
        }
    }
}
