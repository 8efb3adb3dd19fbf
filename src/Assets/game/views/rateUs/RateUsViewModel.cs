/*
 * Holds the chosen star count, where null means none picked, and the rate and cancel callbacks.
 */
using System;
using CodeWriter.Async;

namespace Assets.game.views.rateUs
{
    public class RateUsViewModel
    {
        public Atom<int?> stars { get; set; }
        public Action onRateUsClick { get; set; }
        public Action onCancel { get; set; }
    }
}
