using Assets.game.logic.account;
using Assets.game.views.leaderboard;
using CodeWriter.Unity;

namespace Assets.game.scenes.leaderboard
{
    class LeaderboardScene : SingleViewScene<LeaderboardView, ILeaderboardModel>
    {
        private readonly IAccount m_account = Locator.Resolve<IAccount>();

        public LeaderboardScene()
        {
            // no leaderboard service exists to page through: the list holds the scores this device knows, the player's own
            var userList = new LeaderboardListModel();
            userList.users.value = new IUserScoreModel[] { new UserScoreModel("self", null, m_account.bestScore.value) };

            CreateView(Defines.UI.Leaderboard, new LeaderboardModel(userList));
        }

        protected override bool? backButtonVisible { get { return true; } }
        protected override bool? goldVisible { get { return false; } }
        protected override bool? ticketsVisible { get { return false; } }
    }
}
