/*
 * Wraps a roulette item definition for the probability picker. The item's probability starts at
 * its configured value and can be changed within the assembly, while the configured value stays
 * readable. Its amount is worked out on demand from the roulette's current gold fee.
 */
using System;
using Assets.game.model.roulette;
using CodeWriter.Switchers.Probability;
using UnityEngine;

namespace Assets.game.logic.roulette
{
    public class RouletteItem : IProbabilityItem
    {
        private readonly RouletteItemDef m_def;

        public RouletteItem(Roulette roulette, RouletteItemDef def)
        {
            m_def = def;
            probability = def.probability;
            amount = new RouletteItemAmount(roulette, def);
        }

        public string type { get { return m_def.type; } }
        public string knifeRarity { get { return m_def.knifeRarity; } }
        public RouletteItemAmount amount { get; private set; }

        public float probability { get; internal set; }
        internal float initialProbability { get { return m_def.probability; } }
        internal float probabilityDecrease { get { return m_def.probabilityDecrease; } }
    }

    public class RouletteItemAmount
    {
        private readonly Roulette m_roulette;
        private readonly RouletteItemDef m_def;

        public RouletteItemAmount(Roulette roulette, RouletteItemDef def)
        {
            // Only single and fee_percent are accepted, and any other amount type throws while the
            // item is built, naming the item.
            if (def.amountType != "single" && def.amountType != "fee_percent")
                throw new ArgumentOutOfRangeException("amountType", def.amountType + " at " + def.name);

            m_roulette = roulette;
            m_def = def;
        }

        // "single": the amount itself; "fee_percent": that part of the gold fee, kept within amount_min..amount_max
        public int Get()
        {
            if (m_def.amountType == "single")
                return Mathf.RoundToInt(m_def.amount);

            // A fee of 200 and an amount of 0.15 give 30, which is raised to amount_min if that is
            // larger; an amount_max of 0 or less means there is no upper bound.
            var value = Math.Max(m_def.amountMin, m_roulette.spinGoldFee * m_def.amount);
            if (m_def.amountMax > 0f)
                value = Math.Min(value, m_def.amountMax);
            return Mathf.RoundToInt(value);
        }
    }
}
