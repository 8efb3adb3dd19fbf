/*
 * A replay's data string together with the knife and level keys it belongs to.
 */
namespace Assets.game.model.replay
{
	public class ReplayDef
	{
		public string data;
		public string knife;
		public string level;
	}
}
