/*
 * The PvP HUD: score, name, rating and time strings, reusing the single-player speeds, events,
 * pointer and skill panels, plus a callback when the intro ends.
 */
using CodeWriter.Async;

namespace Assets.game.views.game.pvp
{
    public interface IPvpGameModel
    {
        IAtom<string> leftScore { get; }
        IAtom<string> rightScore { get; }
        IAtom<string> leftName { get; }
        IAtom<string> leftRating { get; }
        IAtom<string> time { get; }
        ISpeedsPanel speedsPanel { get; }
        IEventsPanel eventsPanel { get; }
        IGamePointerViewModel pointer { get; }
        ISkillPanel skillPanel { get; }
        void OnIntroCompleted();
    }
}
