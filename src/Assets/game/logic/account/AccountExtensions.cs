/*
 * Adds helper queries to IAccount. The ownership checks search the knives and levels arrays, and
 * CanSpin reports whether either currency covers its spin fee. The new-knife, new-level and
 * revealed-level helpers return fixed values whatever the account holds.
 */
using System;
using System.Linq;

namespace Assets.game.logic.account
{
    public static class AccountExtensions
    {
        public static int GetNewKnives(this IAccount account)
        {
            return 0;
        }

        public static int GetNewLevels(this IAccount account)
        {
            return 0;
        }

        public static bool HasKnife(this IAccount account, string knife)
        {
            return account.knives.value.Contains(knife);
        }

        public static bool HasLevel(this IAccount account, string level)
        {
            return account.levels.value.Contains(level);
        }

        public static bool HasRevealedLevel(this IAccount account, string level)
        {
            return true;
        }


        /// <summary>
        /// Either currency alone is enough. For example, 50 gold against a gold fee of 100, with 1
        /// ticket against a ticket fee of 1, still returns true.
        /// </summary>
        public static bool CanSpin(this IAccount account)
        {
            if(account.gold.value >= account.spinGoldFee.value)
            {
                return true;
            }

            if(account.tickets.value >= account.spinTicketsFee.value)
            {
                return true;
            }

            return false;
        }
    }
}
