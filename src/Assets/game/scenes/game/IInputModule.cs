/*
 * Input contract for throwing, in three kinds (tap, swipe, sling): a module exposes force atoms
 * and a gesture state, raises stateChanged, is polled through Update and switched with Activate
 * and Deactivate; the pointer variant adds press state and start and end points.
 */
using System;
using Assets.game.model.knife;
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.scenes.game
{
    public enum InputModuleType
    {
        Tap,
        Swipe,
        Sling
    }

    public enum InputModuleState
    {
        None,
        /// <summary>No gesture: the same as None.</summary>
        Idle = None,
        Accelerating,
        /// <summary>
        /// Dismissed shares this value, so a switch cannot list both as case labels, and ToString
        /// on this value may give either name.
        /// </summary>
        Throw,
        /// <summary>A press held long enough and released (tap module): a throw.</summary>
        Dismissed = Throw
    }

    public interface IInputModule
    {
        IAtom<float> force { get; }
        IAtom<float> force01 { get; }
        InputModuleState state { get; }
        InputModuleType type { get; }

        event Action<InputModuleState> stateChanged;

        void Update();
        void Activate();
        void Deactivate();
        void SetKnifeMode(KnifeMode knifeMode);
    }

    public interface IPointerInputModule : IInputModule
    {
        IAtom<bool> isPointerPressed { get; }
        IAtom<Vector2> startPoint { get; }
        IAtom<Vector2> endPoint { get; }
    }
}
