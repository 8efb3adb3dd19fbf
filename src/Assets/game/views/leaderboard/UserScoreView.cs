/*
 * UserScoreView renders one leaderboard row from a model's name and score atoms. UserScoreModel
 * builds fixed-value atoms from its constructor arguments and exposes the user id as key. Because
 * the model implements IHasKey, that key is available to the pooled list that reuses row views.
 */
using Assets.utils;
using CodeWriter.Async;
using TMPro;

namespace Assets.game.views.leaderboard
{
    public class UserScoreView : LegacyUIView<IUserScoreModel>
    {
        public TMP_Text m_userName;
        public TMP_Text m_score;

        protected override void Render()
        {
            m_userName.text = model.userName.value;
            // The long score is printed with ToString, using no grouping or formatting.
            m_score.text = model.score.value.ToString();
        }
    }

    public class UserScoreModel : IUserScoreModel, IHasKey
    {
        public UserScoreModel(string userId, string userName, long score)
        {
            key = userId;
            // A null name falls back to "Player" plus the id's hash code, which can be negative
            // (for example "Player-123"). This fallback calls a method on userId, so a null userId
            // together with a null name throws.
            this.userName = Atom.Value(userName ?? "Player" + userId.GetHashCode());
            this.score = Atom.Value(score);
        }

        public string key { get; private set; }
        public IAtom<string> userName { get; private set; }
        public IAtom<long> score { get; private set; }
    }
}
