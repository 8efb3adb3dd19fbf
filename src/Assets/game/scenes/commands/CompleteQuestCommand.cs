/*
 * Finishes the player's current quest and then may prompt for a rating. Execute cancels when there
 * is no current quest, or when the quest is locked and the buy flag is off. A locked quest with
 * the flag set goes through the skip-by-ads dialog loop; an unlocked quest is logged to analytics
 * and walked through Unlock. Unlock shows the completion screen, grants and displays any extra
 * awards, displays and grants the gold award, advances to the next quest and shows it if one
 * exists. Afterwards the rate-us tracker is notified, and the chain ends in CatchCancel after the
 * thrown OperationCanceledExceptions.
 */
using System;
using CodeWriter.Async;
using CodeWriter.ExtensionMethods;
using CodeWriter.Storage;
using CodeWriter.Unity;
using Assets.game.commands;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.analytics;
using Assets.game.logic.quests;
using Assets.game.logic.rateUs;
using Assets.game.model.shared.award;
using Localization = CodeWriter.Localization;

namespace Assets.game.scenes.commands
{
    internal sealed class CompleteQuestCommand
    {
        private readonly Quests m_quests = Locator.Resolve<Quests>();
        private readonly IAccount m_account = Locator.Resolve<IAccount>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly RateUs m_rateUs = Locator.Resolve<RateUs>();
        private readonly IAppContext m_context = Locator.Resolve<IAppContext>();
        private readonly IStorage m_storage = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);
        private readonly IAppRouter m_router = Locator.Resolve<IAppRouter>();
        private readonly Ads m_ads = Locator.Resolve<Ads>();

        /// <summary>
        /// Set through SetTryBuyCompletion; when false, a locked current quest cancels Execute
        /// instead of offering the ads skip.
        /// </summary>
        private bool m_tryBuyCompletion;

        /// <summary>
        /// Fluent setter that returns this so it can be chained before Execute.
        /// </summary>
        public CompleteQuestCommand SetTryBuyCompletion(bool value)
        {
            m_tryBuyCompletion = value;
            return this;
        }

        public Future Execute()
        {
            return
                Future
                    .Run(() =>
                    {
                        // With no quest to complete, the command cancels before any screen is
                        // shown.
                        if (m_quests.currentQuest == null)
                        {
                            throw new OperationCanceledException();
                        }

                        if (!m_quests.currentQuest.unlocked)
                        {
                            if (!m_tryBuyCompletion)
                            {
                                throw new OperationCanceledException();
                            }

                            // A locked quest that may be bought goes to the ads-skip dialog
                            // instead of Unlock. No completion analytics are sent on this path.
                            return ShowBuyQuestion();
                        }

                        m_analytics.QuestComplete(m_quests.currentQuestNum);
                        // Passing true makes Unlock also grant the per-quest gold award.
                        return Unlock(true);
                    })
                    .Then(() =>
                    {
                        // Runs after either the Unlock path or the ads-skip path, so the rate-us
                        // tracker counts both outcomes.
                        m_rateUs.OnQuestCompleted();
                        if (!m_rateUs.shouldShowRateUs)
                        {
                            return Future.Value();
                        }

                        return new ShowRateUsCommand().Execute();
                    })
                    .CatchCancel();
        }

        private Future Unlock(bool grantAwardGold)
        {
            // The gold amount is read before the chain runs NextQuest, so it belongs to the quest
            // being completed and not to the next one.
            int awardGold = m_quests.questCompleteGold;
            return
                Future
                    .Value()
                    .Then(() =>
                    {
                        return m_router.ShowQuestCompleted();
                    })
                    .Then(() =>
                    {
                        // Quests without an extra award skip straight to the gold step.
                        if (!m_quests.currentHasExtraAward)
                        {
                            return Future.Value();
                        }

                        return
                            Future
                                .Value()
                                .Then(() =>
                                {
                                    // Extra awards are granted first and shown afterwards, one
                                    // grab screen per award in list order.
                                    return
                                        Future
                                            .ForEach(m_quests.currentExtraAward, award => 
                                                m_context.ExecuteCommand(new GrantAwardCommand(award)));
                                })
                                .Then(() =>
                                {
                                    return
                                        Future
                                            .ForEach(m_quests.currentExtraAward, award => OpenQuestAwardGrab(award));
                                });
                    })
                    .Then(() =>
                    {
                        // Only the Unlock(true) call from Execute reaches this step with gold
                        // enabled.
                        if (!grantAwardGold)
                        {
                            return Future.Value();
                        }

                        // Unlike the extra awards, gold is shown in the grab screen before
                        // GrantAwardCommand adds it.
                        var award = AwardDef.NewGoldAward(awardGold);

                        return
                            Future
                                .Value()
                                .Then(() => OpenQuestAwardGrab(award))
                                .Then(() => m_context.ExecuteCommand(new GrantAwardCommand(award)));
                    })
                    .Then(() =>
                    {
                        // Advancing happens only after every award screen has closed. The null
                        // check that follows then tells whether a next quest exists.
                        m_quests.NextQuest();
                    })
                    .Then(() =>
                    {
                        // When there is no next quest, the chain ends without the next-quest
                        // screen.
                        if (m_quests.currentQuest == null)
                        {
                            return Future.Value();
                        }
                        return m_router.ShowQuestNext();
                    });
        }

        [Obsolete]
        private Future Buy()
        {
            return
                Future
                    .Run(() =>
                    {
                        int goldAmount = m_quests.skipQuestGold;
                        return
                            AlertSkipForGold(goldAmount)
                                .Then(button =>
                                {
                                    if (button != AlertButton.Positive)
                                    {
                                        throw new OperationCanceledException();
                                    }

                                    if (m_account.gold.value < goldAmount)
                                    {
                                        return AlertNoGold().Then(() => { throw new OperationCanceledException(); });
                                    }
                                    
                                    m_quests.CompleteQuest();
                                    m_account.gold.value -= goldAmount;
                                    return Future.Value();
                                });
                    });
        }

        /// <summary>
        /// Asks whether to skip by watching m_quests.adsToSkip videos, and declining cancels. After
        /// ShowAdsToSkip, a NeedMoreAds result calls this method again, so the dialog reappears
        /// with adsToSkip read afresh until the result is success.
        /// </summary>
        private Future ShowBuyQuestion()
        {
            return
                Future
                    .Value()
                    .Then(() => AlertSkipForVideos(m_quests.adsToSkip))
                    .Then(btn =>
                    {
                        if (btn != AlertButton.Positive)
                        {
                            throw new OperationCanceledException();
                        }

                        return
                            Future
                                .Value()
                                .Then(() => m_quests.ShowAdsToSkip())
                                .Then(result =>
                                {
                                    switch (result)
                                    {
                                        case QuestSkipResult.NeedMoreAds:
                                            return ShowBuyQuestion();
                                        case QuestSkipResult.Succes:
                                            // The success path does not call Unlock, so no gold or
                                            // extra award is granted here. It only shows the next
                                            // quest if one now exists.
                                            if (m_quests.currentQuest != null)
                                            {
                                                return m_router.ShowQuestNext();
                                            }

                                            return Future.Value();
                                        default:
                                            // Any other result fails the future with a plain
                                            // Exception rather than an OperationCanceledException.
                                            throw new Exception("Unexpected show ads to skip result " + result);
                                    }
                                });
                    });
        }

        /// <summary>
        /// Every quest award grab screen uses the QUEST_COMPLETED title.
        /// </summary>
        private Future OpenQuestAwardGrab(AwardDef award)
        {
            return
                m_router.OpenGrab(
                    Localization.Localization.Localize("QUEST_COMPLETED"), award, false);
        }

        private Future<AlertButton> AlertSkipForGold(int skipGold)
        {
            var title = Localization.Localization.Localize("QUEST_SKIP_POPUP_TITLE");
            var desc = Localization.Localization.Localize("QUEST_SKIP_POPUP_DESC", "num", skipGold);
            var ok = Localization.Localization.Localize("QUEST_SKIP_POPUP_OK");
            var no = Localization.Localization.Localize("QUEST_SKIP_POPUP_NO");

            return
                m_router.Alert(title, desc, true, ok, no);
        }

        /// <summary>
        /// The video count fills the num parameter of both the description and the PRICE_ADS ok
        /// label.
        /// </summary>
        private Future<AlertButton> AlertSkipForVideos(int videosToContinue)
        {
            var title = Localization.Localization.Localize("QUEST_SKIP_POPUP_TITLE");
            var desc = Localization.Localization.Localize("QUEST_SKIP_POPUP_DESC", "num", videosToContinue);
            var ok = Localization.Localization.Localize("PRICE_ADS", "num", videosToContinue);
            var no = Localization.Localization.Localize("QUEST_SKIP_POPUP_NO");

            return
                m_router.Alert(title, desc, true, ok, no);
        }

        /// <summary>
        /// Passes null for the negative label, so only the ok button text is supplied.
        /// </summary>
        private Future<AlertButton> AlertNoGold()
        {
            var title = Localization.Localization.Localize("QUEST_SKIP_POPUP_TITLE");
            var desc = Localization.Localization.Localize("QUEST_SKIP_POPUP_NO_GOLD_DESC");
            var ok = Localization.Localization.Localize("QUEST_SKIP_POPUP_NO_GOLD_OK");

            return
                m_router.Alert(title, desc, true, ok, null);
        }
    }
}
