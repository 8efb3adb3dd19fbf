/*
 * Carries the next quest's description and number as string atoms.
 */
using CodeWriter.Async;

namespace Assets.game.views.questNext
{
    public class QuestNextViewModel
    {
        public IAtom<string> questDesc { get; set; }
        public IAtom<string> questNumber { get; set; }
    }
}
