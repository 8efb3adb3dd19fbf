/*
 * LeaderboardView is an animated screen that passes its model's userList sub-model to a child
 * LeaderboardListView. On activation it binds the child and scrolls it to the top. On deactivation
 * it unbinds the child. The child renders all the content, so Render has nothing to do.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.game.views.leaderboard
{
    public class LeaderboardView : LegacyUIAnimatedView<ILeaderboardModel>
    {
        [SerializeField] private LeaderboardListView m_userList;

        public LeaderboardListView userList
        {
            get { return m_userList; }
        }

        protected override void Activate()
        {
            base.Activate();
            m_userList.SetModel(model.userList);
            // The scroll is reset after binding, so each opening starts at the first row rather
            // than where the last session stopped.
            m_userList.ResetScroll();
        }

        protected override void Deactivate()
        {
            base.Deactivate();

            m_userList.ResetModel();
        }

        protected override void Render()
        {
        }
    }

    public class LeaderboardModel : ILeaderboardModel
    {
        public LeaderboardModel(ILeaderboardListModel userListModel)
        {
            userList = userListModel;
        }

        public ILeaderboardListModel userList { get; private set; }
    }
}
