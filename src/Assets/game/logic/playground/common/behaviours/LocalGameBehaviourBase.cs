/*
 * Do-nothing ILocalGameBehaviour, so subclasses override only the hooks they need: the Pre hooks
 * return true and never veto, and the Post hooks are empty.
 */
using Assets.game.model.knife;

namespace Assets.game.logic.playground.common.behaviours
{
    public class LocalGameBehaviourBase : ILocalGameBehaviour
    {
        /// <summary>
        /// A false here would skip the Game step, because GameAdapter ANDs every PreUpdate result.
        /// </summary>
        public virtual bool PreUpdate(ILocalGame game, float deltaTime) { return true; }
        public virtual bool PreThrow(ILocalGame game, float force) { return true; }
        public virtual void PostKnifeModeChanged(ILocalGame game, KnifeMode knifeMode) { }
        public virtual void PostKnifeRestart(ILocalGame game) { }
        public virtual void PostKnifeThrowing(ILocalGame game) { }
        public virtual void PostKnifeFlip(ILocalGame game) { }
        public virtual void PostKnifeThrowSuccess(ILocalGame game, ThrowInfo info) { }
        public virtual void PostKnifeThrowFail(ILocalGame game, FailInfo failInfo) { }
    }
}
