/*
 * Full lists of knife modes and rarities, plus extensions that turn each value into its lower-case
 * text key, for example VeryFast into "veryfast" and Epic into "epic".
 */
using System;
using System.Collections.Generic;

namespace Assets.game.model.knife
{
	public static class KnifeUtils
	{
		/// <summary>
		/// Ordered from slowest to fastest, following the enum's numbers 1 to 4.
		/// </summary>
		public static readonly KnifeMode[] AllKnifeModes = { KnifeMode.Slow, KnifeMode.Normal, KnifeMode.Fast, KnifeMode.VeryFast };

		public static readonly IEnumerable<KnifeRarity> AllKnifeRarities = new[] { KnifeRarity.Common, KnifeRarity.Rare, KnifeRarity.Epic };

		public static string GetRarityKey(this KnifeRarity rarity)
		{
			switch (rarity)
			{
				case KnifeRarity.Common:
					return "common";
				case KnifeRarity.Rare:
					return "rare";
				case KnifeRarity.Epic:
					return "epic";

				default:
					throw new ArgumentOutOfRangeException("rarity");
			}
		}

		public static string GetKnifeModeKey(this KnifeMode mode)
		{
			switch (mode)
			{
				case KnifeMode.Slow:
					return "slow";
				case KnifeMode.Normal:
					return "normal";
				case KnifeMode.Fast:
					return "fast";
				case KnifeMode.VeryFast:
					return "veryfast";

				default:
					// Any number other than 1 to 4 lands here, and KnifeDef casts config numbers
					// to KnifeMode unchecked, so a mode of 5 would throw.
					throw new ArgumentOutOfRangeException("mode");
			}
		}
	}
}
