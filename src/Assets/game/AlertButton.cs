namespace Assets.game
{
    public enum AlertButton
    {
        Positive,
        Negative,
        Cancel
    }

    public enum SceneRefferer
    {
        Unknown,
        Preloader,
        GameTutorial
    }
}
