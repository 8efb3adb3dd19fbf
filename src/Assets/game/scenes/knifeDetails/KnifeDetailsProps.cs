/*
 * Carries the knives to show in the knife details scene, the index to open on and buy and select
 * callbacks; a single knife becomes a one-element list at index 0.
 */
using System;
using Assets.game.model.knife;

namespace Assets.game.scenes.knifeDetails
{
    public class KnifeDetailsProps
    {
        public readonly string[] knives;
        public readonly int currentKnifeIndex;
        public Action<KnifeDef> onBuyClick;
        public Action<KnifeDef> onSelectClick;

        public KnifeDetailsProps(string knife)
        {
            knives = new [] { knife };
            currentKnifeIndex = 0;
        }

        public KnifeDetailsProps(string[] knives, int currentIndex)
        {
            this.knives = knives;
            this.currentKnifeIndex = currentIndex;
        }
    }
}
