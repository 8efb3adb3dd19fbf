/*
 * Reads a box with a key, a step count and a list of items. Each item holds its own key, an
 * enabled flag and an award.
 */
using OEPFramework;
using Assets.game.model.shared.award;

namespace Assets.game.model.skinnerBox
{
	public class SkinnerBoxDef
	{
		public string key;
		public int steps;
		public SkinnerBoxItemDef[] items;

		public SkinnerBoxDef(RawNode config)
		{
			key = config.GetString("key", string.Empty);
			steps = config.GetInt("steps", 0);

			items = config.GetArray<SkinnerBoxItemDef>("items", (c) => new SkinnerBoxItemDef(c));
		}
	}

	public class SkinnerBoxItemDef
	{
		public string key;
		public bool enabled;
		public AwardDef award;

		public SkinnerBoxItemDef(RawNode config)
		{
			key = config.GetString("key", string.Empty);
			// enabled defaults to true, so an item without the flag is switched on.
			enabled = config.GetBool("enabled", true);
			award = new AwardDef(config.GetNode("award", '/'));
		}
	}
}
