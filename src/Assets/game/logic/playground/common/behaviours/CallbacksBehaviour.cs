using System;

namespace Assets.game.logic.playground.common.behaviours
{
    /// <summary>Hands the game's hooks on to plain callbacks.</summary>
    public class CallbacksBehaviour : LocalGameBehaviourBase
    {
        public Action restart { get; set; }

        public override void PostKnifeRestart(ILocalGame game)
        {
            if (restart != null)
                restart();
        }
    }
}
