/*
 * Reads a single app id string from config, empty when the key is absent.
 */
using OEPFramework;

namespace Assets.game.model.hockeyapp
{
	public class HockeyAppDef
	{
		public string appID;

		public HockeyAppDef(RawNode config)
		{
			appID = config.GetString("app_id", string.Empty);
		}
	}
}
