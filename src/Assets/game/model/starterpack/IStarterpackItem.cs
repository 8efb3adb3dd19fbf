/*
 * Anything in a starter pack that grants a list of award definitions.
 */
using Assets.game.model.shared.award;

namespace Assets.game.model.starterpack
{
	public interface IStarterpackItem
	{
		AwardDef[] awards { get; }
	}
}
