/*
 * Enums for the button an alert ends with and for the screen a scene was reached from.
 */
namespace Assets.game
{
    public enum AlertButton
    {
        Positive,
        Negative,
        Cancel
    }

    public enum SceneReferrer
    {
        Unknown,
        Preloader,
        GameTutorial
    }
}
