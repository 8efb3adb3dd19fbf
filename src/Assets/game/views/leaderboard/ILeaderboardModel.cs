/*
 * A leaderboard with one user list. The list's users come as a concrete Atom rather than IAtom,
 * and scores are long.
 */
using CodeWriter.Async;

namespace Assets.game.views.leaderboard
{
    public interface ILeaderboardModel
    {
        ILeaderboardListModel userList { get; }
    }

    public interface ILeaderboardListModel
    {
        Atom<IUserScoreModel[]> users { get; }
        void OnScrollToEnd();
    }

    public interface IUserScoreModel : IHasKey
    {
        IAtom<string> userName { get; }
        IAtom<long> score { get; }
    }
}
