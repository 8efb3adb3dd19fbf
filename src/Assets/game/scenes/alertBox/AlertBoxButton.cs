/*
 * Buttons an alert box can end with; Cancel has the same value as Close.
 */
namespace Assets.game.scenes.alertBox
{
	public enum AlertBoxButton
	{
		Positive,
		Negative,
		Close,
		Cancel = Close
	}
}
