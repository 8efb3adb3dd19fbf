using Assets.game.model.knife;

namespace Assets.game.logic.playground.common
{
    /// <summary>
    /// GameAdapter calls these on every behaviour in array order. Pre hooks vote; Post hooks
    /// observe.
    /// </summary>
    public interface ILocalGameBehaviour
    {
        /// <summary>Before each simulation step; false skips the step.</summary>
        bool PreUpdate(ILocalGame game, float deltaTime);
        /// <summary>Before a throw is applied; false vetoes it.</summary>
        bool PreThrow(ILocalGame game, float force);
        /// <summary>
        /// Called on every SetKnifeMode, even when the mode did not change.
        /// </summary>
        void PostKnifeModeChanged(ILocalGame game, KnifeMode knifeMode);
        void PostKnifeRestart(ILocalGame game);
        void PostKnifeThrowing(ILocalGame game);
        void PostKnifeFlip(ILocalGame game);
        void PostKnifeThrowSuccess(ILocalGame game, ThrowInfo info);
        void PostKnifeThrowFail(ILocalGame game, FailInfo failInfo);
    }
}
