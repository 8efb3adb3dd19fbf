/*
 * Holds one level's key, name, prefab and requirement as read from config; preview returns the key
 * itself.
 */
using OEPFramework;

namespace Assets.game.model.level
{
	public class LevelDef
	{
		public readonly string key;
		public string name;
		public string prefab;
		public string requirement;

		public LevelDef(string key, RawNode config)
		{
			this.key = key;
			name = config.GetString("name", string.Empty);
			prefab = config.GetString("prefab", string.Empty);
			// requirement defaults to null rather than empty, so a level without one is told apart
			// by a null check.
			requirement = config.GetString("requirement", null);
		}

		public string preview { get { return key; } }
	}
}
