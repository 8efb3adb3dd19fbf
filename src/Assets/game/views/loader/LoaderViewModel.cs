namespace Assets.game.views.loader
{
    /// <summary>
    /// Carries no data. It exists so the loader view has a non-null model, which SetModel requires.
    /// </summary>
    public class LoaderViewModel
    {

    }
}
