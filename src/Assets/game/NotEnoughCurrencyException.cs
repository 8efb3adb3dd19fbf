/*
 * An InvalidOperationException that reports a shortfall in a named currency.
 */
using System;

namespace Assets.game
{
    public class NotEnoughCurrencyException : InvalidOperationException
    {
        /// <summary>
        /// The format puts the required amount first, then the currency, then the current amount:
        /// ("gold", 50, 20) gives "Required 50 gold but only 20 available".
        /// </summary>
        public NotEnoughCurrencyException(string currency, int required, int current) : base(string.Format("Required {1} {0} but only {2} available", currency, required, current))
        {
        }
    }
}
