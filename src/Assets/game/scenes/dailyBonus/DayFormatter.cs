/*
 * Formats a day-number label through localization, binding the day to num.
 */
using CodeWriter.Localization;

namespace Assets.game.scenes.dailyBonus
{
    static class DayFormatter
    {
        public static string GetDay(int day)
        {
            return Localization.Localize("DAILYBONUS_VIEW_DAY_LABEL", "num", day);
        }
    }
}
