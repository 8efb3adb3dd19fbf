/*
 * Describes roulette config as categories of items. RouletteDef reads a "categories" array, each
 * RouletteCategoryDef reads its own "items" array, and each RouletteItemDef reads amounts, rarity
 * and probability fields. All three classes are Serializable and have parameterless constructors.
 * The two container constructors start with empty arrays, so a default instance has no null array
 * to iterate.
 */
using System;
using OEPFramework;

namespace Assets.game.model.roulette
{
	[Serializable]
	public class RouletteCategoryDef
	{
		public string name;
		public string type;
		public int count;

		public RouletteItemDef[] items;

		public RouletteCategoryDef()
		{
			items = new RouletteItemDef[0];
		}

		public RouletteCategoryDef(RawNode config)
		{
			this.name = config.GetString("name", string.Empty);
			this.type = config.GetString("type", string.Empty);
			this.count = config.GetInt("count", 0);

			var node = config.GetNode("items", '/');

			// The array is sized from the node's array count and filled by index, keeping config
			// order. An empty "items" array yields a zero-length array.
			items = new RouletteItemDef[node.array.Count];

			for (var i = 0; i < items.Length; i += 1)
				items[i] = new RouletteItemDef(node.GetNode(i));
	    }
	}

	[Serializable]
	public class RouletteDef
	{
		public RouletteCategoryDef[] categories;

		public RouletteDef()
		{
			categories = new RouletteCategoryDef[0];
		}

		public RouletteDef(RawNode config)
		{
			var node = config.GetNode("categories", '/');

			// Categories are read in index order, each parsing its own items before the next
			// category starts.
			categories = new RouletteCategoryDef[node.array.Count];

			for (var i = 0; i < categories.Length; i += 1)
				categories[i] = new RouletteCategoryDef(node.GetNode(i));
		}
    }

	[Serializable]
	public class RouletteItemDef
	{
		public string name;
		public string type;
		public string amountType;
		public float amount;
		public float amountMin;
		public float amountMax;
		public string knifeRarity;
		public float probability;
		public float probabilityDecrease;

		public RouletteItemDef()
		{
		}

		/// <summary>
		/// Each field falls back to an empty string or 0 through the given defaults. amount,
		/// amountMin and amountMax are all read whatever amountType holds.
		/// </summary>
		public RouletteItemDef(RawNode config)
		{
			this.name = config.GetString("name", string.Empty);
			this.type = config.GetString("type", string.Empty);
			this.amountType = config.GetString("amount_type", string.Empty);
			this.amount = config.GetFloat("amount", 0.0f);
			this.amountMin = config.GetFloat("amount_min", 0.0f);
			this.amountMax = config.GetFloat("amount_max", 0.0f);
			this.knifeRarity = config.GetString("knife_rarity", string.Empty);
			this.probability = config.GetFloat("probability", 0.0f);
			this.probabilityDecrease = config.GetFloat("probability_decrease", 0.0f);
		}
    }
}
