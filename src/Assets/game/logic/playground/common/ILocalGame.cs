/*
 * Extends the game view with the controls that drive it (throw, mode change, full restart and
 * knife-only restart) and with events for the reset, the restart, the throw and its success or
 * failure.
 */
using System;
using Assets.game.model.knife;

namespace Assets.game.logic.playground.common
{
    public interface ILocalGame : IGame
    {
        event Action knifeReset;
        event Action restarted;
        event Action knifeThrowing;
        event Action<ThrowInfo> knifeThrowSuccess;
        event Action<FailInfo> knifeThrowFail;

        void Throw(float force);
        void SetKnifeMode(KnifeMode knifeMode);
        void Restart();
        void RestartKnife();
    }
}
