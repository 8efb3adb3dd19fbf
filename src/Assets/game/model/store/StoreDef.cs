/*
 * Builds one StoreItemDef per config dictionary entry, pairing the entry name with an amount that
 * falls back to 0. The array order follows the dictionary's enumeration order.
 */
using OEPFramework;

namespace Assets.game.model.store
{
	public class StoreDef
	{
		public StoreItemDef[] items;

		public StoreDef(RawNode config)
		{
			var raws = config.dictionary;
			var index = 0;

			items = new StoreItemDef[raws.Count];

			foreach (var kv in raws)
				items[index++] = new StoreItemDef(kv.Key, config.GetNode(kv.Key, '/'));
		}
	}

	public class StoreItemDef
	{
		public string key;
		public int amount;

		public StoreItemDef(string key, RawNode config)
		{
			this.key = key;
			amount = config.GetInt("amount", 0);
		}
	}
}
