/*
 * Formats a bonus amount through localization, binding the number to num.
 */
using CodeWriter.Localization;

namespace Assets.game.scenes.dailyBonus
{
    static class AmountFormatter
    {
        public static string GetAmount(int amount)
        {
            return Localization.Localize("DAILYBUNOS_VIEW_AMOUNT", "num", amount);
        }
    }
}
