/*
 * Read-only view of a running knife game plus its per-frame Update: it exposes the knife and level
 * keys, the mode, the knife state, the scores and the knife's rotation and height, with events for
 * mode, state and score changes.
 */
using System;
using Assets.game.model.knife;

namespace Assets.game.logic.playground.common
{
    public interface IGame
    {
        string knife { get; }
        string level { get; }
        KnifeMode knifeMode { get; }
        KnifeState knifeState { get; }
        int score { get; }
        int scoreOnCurrentMode { get; }
        float knifeRotation { get; }
        float knifePosition { get; }

        event Action<KnifeMode> modeChanged;
        event Action<KnifeState> stateChanged;
        event Action<int> gameScoreChanged;

        void Update(float deltaTime);
    }
}
