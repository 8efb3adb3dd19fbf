using Assets.ads;
using Assets.core;
using Assets.core.dialogs;
using Assets.core.server;
using Assets.core.server.settings;
using Assets.core.store;
using Assets.loaders;
using Assets.utils;
using CodeWriter.Async;
using CodeWriter.ViewManagement;
using core.server.logUtil;
using Loger;
using shared;
using shared.model;
using shared.model.common;
using shared.model.pvpSkill;
using shared.model.setting;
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
            m_score.text = model.score.value.ToString();
        }
    }

    public class UserScoreModel : IUserScoreModel, IHasKey
    {
        public UserScoreModel(string userId, string userName, long score)
        {
            key = userId;
            this.userName = Atom.Value(userName ?? "Player" + userId.GetHashCode());
            this.score = Atom.Value(score);
        }

        public string key { get; private set; }
        public IAtom<string> userName { get; private set; }
        public IAtom<long> score { get; private set; }
    }
}
