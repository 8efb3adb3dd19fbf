/*
 * Builds one KnifeDef per top-level entry of the config node, keyed by the entry name, in the
 * dictionary's enumeration order.
 */
using OEPFramework;

namespace Assets.game.model.knife
{
	public class KnivesRepoDef
	{
		public KnifeDef[] knives;

		public KnivesRepoDef(RawNode config)
		{
			var raws = config.dictionary;
			var index = 0;

			knives = new KnifeDef[raws.Count];

			foreach (var kv in raws)
				knives[index++] = new KnifeDef(kv.Key, config.GetNode(kv.Key, '/'));
		}
	}
}
