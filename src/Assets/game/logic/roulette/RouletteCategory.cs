/*
 * A roulette category used as an IProbabilityItem, weighted by how many of its goods are still
 * owed in the current round. Its items are built from the definition together with the owning
 * Roulette. Item probabilities drop by a per-item step and go back to their initial values on
 * Reset.
 */
using System;
using Assets.game.model.roulette;
using CodeWriter.Switchers.Probability;

namespace Assets.game.logic.roulette
{
    public class RouletteCategory : IProbabilityItem
    {
        private readonly RouletteCategoryDef m_def;

        public RouletteCategory(Roulette roulette, RouletteCategoryDef def)
        {
            m_def = def;
            items = Array.ConvertAll(def.items, i => new RouletteItem(roulette, i));
        }

        public string type { get { return m_def.type; } }
        public int count { get { return m_def.count; } }
        public int goods;

        internal RouletteItem[] items { get; private set; }

        /// <summary>
        /// Count minus goods, floored at 0: count 3 with goods 1 gives 2, and goods 4 gives 0.
        /// </summary>
        public float probability { get { return Math.Max(0, count - goods); } }

        public void RecalculateProbabilities(RouletteItem item)
        {
            // Lowers the given item's weight by its decrease, never below 0: 0.3 less 0.5 gives 0.
            // The category's own state is left as it is.
            item.probability = Math.Max(0f, item.probability - item.probabilityDecrease);
        }

        /// <summary>
        /// Starts a new round: goods go back to 0 and every item goes back to its initial
        /// probability.
        /// </summary>
        internal void Reset()
        {
            goods = 0;
            foreach (var item in items)
                item.probability = item.initialProbability;
        }
    }
}
