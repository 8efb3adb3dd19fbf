/*
 * Shows the completed quest's localized title, then routes back from itself after a two-second
 * delay.
 */
using System;


using Assets.game.views.questCompleted;
using Assets.game.scenes.helpers;
using CodeWriter.Async;

namespace Assets.game.scenes.questCompleted
{
    class QuestCompletedScene : SingleViewScene<QuestCompletedView, QuestCompletedViewModel>
    {
        private readonly QuestHelper m_questHelper = new QuestHelper();

        public QuestCompletedScene()
        {
            CreateView(Defines.UI.QuestCompleted, new QuestCompletedViewModel
            {
                questTitle = Atom.Func(() => m_questHelper.GetQuestLocalizedTitle(), AtomRefreshStrategy.Persistent)
            });

            // The delayed timer is not kept, so nothing here cancels it if the scene is left
            // earlier.
            Timer.Delayed(2f, () => router.RouteBack(this));
        }
    }
}
