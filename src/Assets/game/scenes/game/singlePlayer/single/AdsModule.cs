/*
 * Computes the rewarded-ad gold amount and runs the ad flow. The base amount comes from Ads when
 * NextAdsReward is called. A knife with a skill multiplier adds a floored bonus on top, and
 * adsReward is their sum. ShowGameRewardedAd chains the ad, the grant, currency animations,
 * analytics and an optional offer to watch a second ad for the same reward again.
 */
using Assets.game.commands;
using Assets.game.logic.ads;
using Assets.game.logic.analytics;
using Assets.game.model.shared.award;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.Unity;
using System;
using UnityEngine;

namespace Assets.game.scenes.game.singlePlayer.single
{
    internal class AdsModule
    {
        private readonly Ads m_ads;
        private readonly IAnalytics m_analytics;
        private readonly IAppContext m_context;
        private readonly IAppRouter m_router;

        private Atom<int> m_adsRewardBase;
        private IAtom<int?> m_adsRewardSkill;
        private IAtom<int> m_adsReward;

        public AdsModule(ILocalGameInteractor localGame)
        {
            m_ads = Locator.Resolve<Ads>();
            m_analytics = Locator.Resolve<IAnalytics>();
            m_context = Locator.Resolve<IAppContext>();
            m_router = Locator.Resolve<IAppRouter>();
            m_adsRewardBase = Atom.Value(0);
            m_adsRewardSkill = Atom.Func<int?>(() =>
            {
                // With base 50 and multiplier 0.3 the bonus is floor(15.0) = 15 and adsReward is
                // 65; without a multiplier the bonus is null and counts as 0.
                return localGame.knifeDef.skillAdsMultiplier.HasValue ? Mathf.FloorToInt(m_adsRewardBase.value * localGame.knifeDef.skillAdsMultiplier.Value) : default(int?);
            });
            m_adsReward = Atom.Func(() => m_adsRewardBase.value + (m_adsRewardSkill.value ?? 0));
        }

        public IAtom<int> adsRewardBase { get { return m_adsRewardBase; } }
        public IAtom<int?> adsRewardSkill { get { return m_adsRewardSkill; } }
        public IAtom<int> adsReward { get { return m_adsReward; } }

        public void NextAdsReward()
        {
            m_adsRewardBase.value = m_ads.GetNextGameRewardedAdsReward() ;
        }

        public Future ShowGameRewardedAd(Action<int, bool> simulateCurrency)
        {
            // The award amount is fixed from adsReward before the chain starts, and the same
            // reward object is granted again if the double ad is watched.
            var reward = AwardDef.NewGoldAward(adsReward.value);

            return Future.Value()
                .Then(() => m_ads.ShowGameRewarded())
                .Then(() => m_context.ExecuteCommand(new GrantAwardCommand(reward)))
                .Then(() => simulateCurrency(adsRewardBase.value, false))
                .Then(() => Future.Delayed(0.2f))
                .Then(() =>
                {
                    // The skill bonus is passed to simulateCurrency separately after a 0.2 s
                    // pause, with the second argument true.
                    if (adsRewardSkill.value.HasValue)
                        simulateCurrency(adsRewardSkill.value.Value, true);
                })
                .Then(() => m_analytics.WatchGameRewardedAd(reward.amount))
                .Then(() =>
                {
                    // If the double-reward ad is not ready, the chain ends here without asking.
                    if (!m_ads.IsGameDoubleRewardedReady)
                        return Future.Value();

                    string title = Localization.Localize("DOUBLE_GAME_REWARD_ADS_TITLE");
                    string desc = Localization.Localize("DOUBLE_GAME_REWARD_ADS_DESC");
                    string ok = Localization.Localize("DOUBLE_GAME_REWARD_ADS_OK");
                    string no = Localization.Localize("DOUBLE_GAME_REWARD_ADS_NO");
                    return m_router.Alert(title, desc, false, ok, no)
                        .Then(button =>
                        {
                            // Any answer other than Positive ends the flow with no second ad.
                            if (button != AlertButton.Positive)
                                return Future.Value();

                            return Future.Value()
                                .Then(() => m_ads.ShowGameDoubleRewarded())
                                .Then(() => m_context.ExecuteCommand(new GrantAwardCommand(reward)))
                                .Then(() => m_analytics.WatchGameDoubleRewardedAd(reward.amount))
                                .Then(() =>
                                {
                                    title = Localization.Localize("YOUR_AWARD");
                                    return m_router.OpenGrab(title, reward, true);
                                });
                        });
                });
        }
    }
}
