/*
 * Holds two timed ad bonus settings, one read from the "first" node and one from "default". Each
 * has an interval in minutes, a minimum award and a roulette percentage.
 */
using OEPFramework;

namespace Assets.game.model.adsTimeBonus
{
	public class AdsTimeBonusDef
	{
		public AdsTimeBonusAwardDef firstAward;
		public AdsTimeBonusAwardDef defaultAward;

		public AdsTimeBonusDef(RawNode config)
		{
			firstAward = new AdsTimeBonusAwardDef(config.GetNode("first", '/'));
			defaultAward = new AdsTimeBonusAwardDef(config.GetNode("default", '/'));
		}
	}

	public class AdsTimeBonusAwardDef
	{
		public int intervalMinutes;
		public int awardMin;
		public float awardRoulettePercent;

		public AdsTimeBonusAwardDef(RawNode config)
		{
			// Absent keys fall back to 0 through the given defaults, so a missing interval reads
			// as zero minutes.
			intervalMinutes = config.GetInt("interval_minutes", 0);
			awardMin = config.GetInt("award_min", 0);
			awardRoulettePercent = config.GetFloat("award_roulette_percent", 0);
		}
	}
}
