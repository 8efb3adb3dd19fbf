/*
 * Knife modes, rarities and the definition built from one knife's config node. Each field reads
 * its own key and falls back to a default when the key is absent, so a node without rarity or mode
 * keys yields a common knife with only the Normal mode.
 */
using System;
using OEPFramework;
using Assets.game.model.shared.price;

namespace Assets.game.model.knife
{
	public enum KnifeMode
	{
		/// <summary>
		/// Numbered from 1; configs and replay records store modes as these numbers.
		/// </summary>
		Slow = 1,
		Normal = 2,
		Fast = 3,
		VeryFast = 4
	}

	public enum KnifeRarity
	{
		Common,
		Rare,
		Epic
	}

	public class KnifeDef
	{
		public readonly string key;
		public KnifeRarity rarity;
		public KnifeMode[] modes;
		public KnifeMode mode;
		public PriceDef price;
		public string requirement;
		public string prefab;
		public float size;
		public float scale;
		public string skillIcon;
		public string skillTooltip;
		public string skillAdsIcon;
		public float? skillAdsMultiplier;
		public bool visibleInCollection;
		public bool visibleInRoulette;
		public bool droppableFromRoulette;

		public KnifeDef(string key, RawNode config)
		{
			this.key = key;
			// Parsed ignoring case, so "Epic" and "epic" both work; a name outside the enum makes
			// Enum.Parse throw.
			rarity = (KnifeRarity)Enum.Parse(typeof(KnifeRarity), config.GetString("rarity", "common"), true);
			// Numbers are cast without range checks, and with no "modes" key the list holds Normal
			// alone.
			modes = Array.ConvertAll(config.GetIntArray("modes") ?? new[] { (int)KnifeMode.Normal }, m => (KnifeMode)m);
			// Defaults to the first listed mode: modes [3, 4] with no "mode" key give Fast.
			mode = (KnifeMode)config.GetInt("mode", (int)modes[0]);
			price = new PriceDef(config.GetNode("price", '/'));
			requirement = config.GetString("requirement", null);
			prefab = config.GetString("prefab", string.Empty);
			size = config.GetFloat("size", 1f);
			scale = config.GetFloat("scale", 1f);
			skillIcon = config.GetString("skill_icon", null);
			skillTooltip = config.GetString("skill_tooltip", null);
			skillAdsIcon = config.GetString("skill_ads_icon", null);
			// A missing key gives null rather than a number; the float is read only when the
			// string lookup finds something.
			skillAdsMultiplier = config.GetString("skill_ads_multiplier", null) == null ? (float?)null : config.GetFloat("skill_ads_multiplier");
			visibleInCollection = config.GetBool("visible_in_collection", true);
			visibleInRoulette = config.GetBool("visible_in_roulette", true);
			droppableFromRoulette = config.GetBool("droppable_from_roulette", false);
		}

		/// <summary>
		/// The preview is the knife key itself, so the main menu loads a sprite named after the
		/// key.
		/// </summary>
		public string preview { get { return key; } }
	}
}
