/*
 * Interface for an ads action: a check made per caller, plus use and view notifications.
 */
namespace Assets.game.logic.ads.actions
{
	interface IAction
	{
		bool IsTrue(string caller);
		void OnUse();
		void OnView();
	}
}
