/*
 * Models the in-game HUD as separate panel interfaces: a score string, speed buttons, a quest
 * panel with progress, an events panel with no members, a skill button, and pointer atoms for the
 * press state and its start and end points. IKnifeModel gives the knife's compression, scale and
 * motion flags as atoms. IKnifeBodyViewModel instead uses plain properties, so each read is only a
 * snapshot and offers no atom to observe.
 */
using CodeWriter.Async;
using UnityEngine;

namespace Assets.game.views.game
{
    public interface IGameModel
    {
        IAtom<string> score { get; }
        ISpeedsPanel speedsPanel { get; }
        IQuestPanel questPanel { get; }
        IEventsPanel eventsPanel { get; }
        IGamePointerViewModel pointer { get; }
        ISkillPanel skillPanel { get; }
        void OnSettingsClick();
    }

    public interface ISpeedsPanel
    {
        /// <summary>
        /// The array itself is not an atom; only each entry's active and enabled flags are
        /// observable.
        /// </summary>
        ISpeedModel[] speeds { get; }
        IAtom<bool> canChangeSpeed { get; }
    }

    public interface ISpeedModel
    {
        IAtom<bool> active { get; }
        IAtom<bool> enabled { get; }
        void OnSpeedClick();
    }

    public interface IQuestPanel
    {
        IAtom<string> title { get; }
        IAtom<string> text { get; }
        IAtom<string> num { get; }
        IAtom<float> progress { get; }
        IAtom<bool> canClose { get; }
    }

    public interface IEventsPanel
    {
    }

    public interface ISkillPanel
    {
        IAtom<Sprite> icon { get; }
        void OnClick();
    }

    public interface IGamePointerViewModel
    {
        IAtom<bool> isPointerPressed { get; }
        IAtom<Vector2> pointerStartPoint { get; }
        IAtom<Vector2> pointerEndPoint { get; }
    }

    public interface IKnifeModel
    {
        IAtom<float> compression { get; }
        IAtom<float> scale { get; }
        IAtom<bool> isFlying { get; }
        IAtom<bool> isFalling { get; }
    }

    public interface IKnifeBodyViewModel
    {
        float angle { get; }
        float positionY { get; }
        bool grounded { get; }
        bool freeFalling { get; }
    }
}
