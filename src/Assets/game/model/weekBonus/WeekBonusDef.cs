/*
 * Reads two intervals, a list of type strings and a list of awards for a weekly bonus.
 */
using System;
using Assets.game.model.shared.award;
using OEPFramework;

namespace Assets.game.model.weekBonus
{
	public class WeekBonusDef
	{
		public TimeSpan firstInterval;
		public TimeSpan interval;
		public string[] types;
		public AwardDef[] awards;

		public WeekBonusDef(RawNode config)
		{
			// Config values are seconds: an interval_first of 3600 gives a one-hour TimeSpan, and
			// an absent key gives zero.
			firstInterval = TimeSpan.FromSeconds(config.GetInt("interval_first", 0));
			interval = TimeSpan.FromSeconds(config.GetInt("interval", 0));

			types = config.GetStringArray("types");
			awards = config.GetArray("awards", c => new AwardDef(c));
		}
	}
}
