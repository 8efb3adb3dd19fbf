/*
 * Hands out the timed ads bonus award. If no bonus is ready, the user is asked to confirm, a
 * rewarded ad is shown and analytics records the watch; declining the alert cancels the chain.
 * Next the bonus is taken from AdsTimeBonus, granted through GrantAwardCommand and displayed in a
 * grab screen. The award value is threaded through each step, and the last step drops it so
 * Execute returns a plain Future.
 */
using System;
using CodeWriter.Async;
using CodeWriter.Unity;
using Assets.game.commands;
using Assets.game.logic.adsTimeBonus;
using Assets.game.logic.ads;
using Assets.game.logic.analytics;
using Localization = CodeWriter.Localization;

namespace Assets.game.scenes.commands
{
    internal class GrabAdsTimeBonusAwardCommand
    {
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly AdsTimeBonus m_adsTimeBonus = Locator.Resolve<AdsTimeBonus>();
        private readonly Ads m_ads = Locator.Resolve<Ads>();
        private readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();
        private readonly IAppContext m_context = Locator.Resolve<IAppContext>();

        public GrabAdsTimeBonusAwardCommand()
        {
        }

        public Future Execute()
        {
            return
                Future
                    .Value()
                    .Then(() =>
                    {
                        // When a bonus is already available, the confirm alert and the ad are
                        // skipped and the chain goes straight to Take.
                        if (m_adsTimeBonus.hasBonus.value)
                        {
                            return Future.Value();
                        }

                        return
                            Future
                                .Value()
                                .Then(() => ConfirmAlert())
                                .Then(() => m_ads.ShowAdsTimeBonusRewarded())
                                .Then(() =>
                                {
                                    m_analytics.WatchDailyBonusRewardedAd();
                                });
                    })
                    .Then(() =>
                    {
                        return
                            m_adsTimeBonus
                                .Take();
                    })
                    .Then(award =>
                    {
                        // After granting, the award is passed on so the next step can display it.
                        return
                            m_context
                                .ExecuteCommand(new GrantAwardCommand(award))
                                .Then(() => Future.Value(award));
                    })
                    .Then(award =>
                    {
                        var text = Localization.Localization.Localize("YOUR_AWARD");
                        return
                            m_router
                                .OpenGrab(text, award, true)
                                .Then(() => Future.Value(award));
                    })
                    .Then((Func<Future>)Future.Value);
        }

        /// <summary>
        /// Throws OperationCanceledException on any button other than Positive. Execute has no
        /// catch for it, so the cancellation is not absorbed inside this command.
        /// </summary>
        private Future ConfirmAlert()
        {
            var title = Localization.Localization.Localize("ADSTIMEBONUS_SKIP_POPUP_TITLE");
            var desc = Localization.Localization.Localize("ADSTIMEBONUS_SKIP_POPUP_MESSAGE");
            var ok = Localization.Localization.Localize("ADSTIMEBONUS_SKIP_POPUP_OK");
            var no = Localization.Localization.Localize("ADSTIMEBONUS_SKIP_POPUP_NO");

            return
                m_router.Alert(title, desc, true, ok, no).Then(button =>
                {
                    if (button != AlertButton.Positive)
                    {
                        throw new OperationCanceledException();
                    }

                    return Future.Value();
                });
        }
    }
}
