/*
 * Builds one LevelDef per entry of the config dictionary, in the dictionary's enumeration order,
 * passing each entry name as the level key.
 */
using OEPFramework;

namespace Assets.game.model.level
{
	public class LevelsRepoDef
	{
		public LevelDef[] levels;

		public LevelsRepoDef(RawNode config)
		{
			var raws = config.dictionary;
			var index = 0;

			levels = new LevelDef[raws.Count];

			foreach (var kv in raws)
				levels[index++] = new LevelDef(kv.Key, config.GetNode(kv.Key, '/'));
		}
	}
}
