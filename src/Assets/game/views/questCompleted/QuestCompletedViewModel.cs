/*
 * Carries the completed quest's title as a string atom.
 */
using CodeWriter.Async;

namespace Assets.game.views.questCompleted
{
    public class QuestCompletedViewModel
    {
        public IAtom<string> questTitle { get; set; }
    }
}
