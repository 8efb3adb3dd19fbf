/*
 * Describes one knife set, read from one config node: its key, display name, list of knife keys
 * and an award.
 */
using OEPFramework;
using Assets.game.model.shared.award;

namespace Assets.game.model.knifeSet
{
	public class KnifeSetDef
	{
		public string key;
		public string name;
		public string[] knives;
		public AwardDef award;

		public KnifeSetDef()
		{
		}

		public KnifeSetDef(string key, RawNode config)
		{
			// The key comes from the caller, which passes the parent dictionary entry name, not
			// from the node itself.
			this.key = key;
			this.name = config.GetString("name", string.Empty);
			this.knives = config.GetStringArray("knives");
			this.award = new AwardDef(config.GetNode("award", '/'));
		}
	}
}
