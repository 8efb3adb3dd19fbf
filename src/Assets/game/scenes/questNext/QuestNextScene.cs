/*
 * Shows the next quest's localized description and progress text, then routes back from itself
 * after a two-second delay, as QuestCompletedScene does.
 */
using System;
using CodeWriter.Async;

using Assets.game.views.questNext;
using Assets.game.scenes.helpers;

namespace Assets.game.scenes.questNext
{
    class QuestNextScene : SingleViewScene<QuestNextView, QuestNextViewModel>
    {
        private readonly QuestHelper m_questHelper = new QuestHelper();

        public QuestNextScene()
        {
            CreateView(Defines.UI.QuestNext, new QuestNextViewModel
            {
                questDesc = Atom.Func(() => m_questHelper.GetQuestLocalizedDescription(), AtomRefreshStrategy.Persistent),
                questNumber = Atom.Func(() => m_questHelper.GetQuestLocalizedProgress(), AtomRefreshStrategy.Persistent)
            });

            Timer.Delayed(2f, () => router.RouteBack(this));
        }
    }
}
