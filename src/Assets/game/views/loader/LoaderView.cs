namespace Assets.game.views.loader
{
    /// <summary>
    /// Has no rendering of its own; it uses only the base show and hide behaviour.
    /// </summary>
    public class LoaderView : LegacyUIAnimatedView<LoaderViewModel>
    {

    }
}
