using System;
using System.Collections.Generic;
using System.Linq;
using Assets.game.model.roulette;

namespace Assets.game.logic.roulette
{
    public class Roulette
    {
        private readonly RouletteCategory[] m_categories;

        public Roulette(RouletteDef def)
        {
            m_categories = Array.ConvertAll(def.categories, c => new RouletteCategory(this, c));
        }

        // Gold fee the "fee_percent" item amounts are taken from
        public int spinGoldFee { get; private set; }

        public IEnumerable<RouletteCategory> GetCategories()
        {
            return m_categories;
        }

        public IEnumerable<RouletteItem> GetItems(RouletteCategory category)
        {
            return category.items;
        }

        public void UpdateItemsAmounts(int spinGoldFee)
        {
            this.spinGoldFee = spinGoldFee;
        }

        // Each category gives its "count" goods per round; a new round starts when all are given
        // (or one was drawn past its count, i.e. the others left were unavailable)
        public void Refresh()
        {
            if (m_categories.All(c => c.goods >= c.count) || m_categories.Any(c => c.goods > c.count))
            {
                foreach (var category in m_categories)
                    category.Reset();
            }
        }
    }
}
