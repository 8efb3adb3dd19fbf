/*
 * Two string atoms: a tutorial text and a counter.
 */
using CodeWriter.Async;

namespace Assets.game.views.gameTutorial
{
    public interface IGameTutorialModel
    {
        IAtom<string> text { get; }
        IAtom<string> counter { get; }
    }
}
