/*
 * Reads starter pack items from the "items" node into a dictionary keyed by item name. Each item
 * holds an enabled flag, a name, an award list and two minute intervals. StarterpackItemDef also
 * exposes its awards through the IStarterpackItem interface.
 */
using OEPFramework;
using System.Collections.Generic;
using Assets.game.model.shared.award;

namespace Assets.game.model.starterpack
{
	public class StarterpackDef
	{
		public Dictionary<string, StarterpackItemDef> items;

		public StarterpackDef(RawNode config)
		{
			items = config.GetDictionary<StarterpackItemDef>("items", (key, conf) => new StarterpackItemDef(key, conf));
		}
	}

	public class StarterpackItemDef : IStarterpackItem
	{
		public readonly string key;
		public bool enabled;
		public string name;
		public AwardDef[] awards;
		AwardDef[] IStarterpackItem.awards { get { return awards; } }
		public int intervalMinutes;
		public int intervalActiveMinutes;

		public StarterpackItemDef(string key, RawNode config)
		{
			this.key = key;
			// Here enabled defaults to false, so an item must be switched on explicitly in config.
			enabled = config.GetBool("enabled", false);
			name = config.GetString("name", string.Empty);

			// Each award node must carry a valid type, since AwardDef's constructor throws on an
			// unknown one.
			awards = config.GetArray("awards", conf => new AwardDef(conf));

			intervalMinutes = config.GetInt("interval_minutes", 0);
			intervalActiveMinutes = config.GetInt("interval_active_minutes", 0);
		}
	}
}
