/*
 * Turns every entry of a config dictionary into a KnifeSetDef, using the entry name as the set
 * key.
 */
using OEPFramework;
using Assets.game.model.shared.award;

namespace Assets.game.model.knifeSet
{
	public class KnifeSetsDef
	{
		public KnifeSetDef[] sets;

		public KnifeSetsDef()
		{
		}

		public KnifeSetsDef(RawNode config)
		{
			var raws = config.dictionary;
			var index = 0;

			// The array is sized to the entry count first and then filled by a running index, so
			// its order follows the dictionary's enumeration order.
			sets = new KnifeSetDef[raws.Count];

			foreach (var kv in raws)
				sets[index++] = new KnifeSetDef(kv.Key, config.GetNode(kv.Key, '/'));
		}
	}
}
