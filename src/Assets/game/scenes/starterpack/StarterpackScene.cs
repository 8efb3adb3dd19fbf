/*
 * Starter pack offer screen. Its view model atoms read the current starter pack item each time
 * they run, for the title, store price, ticket amount and knife icon. Close routes back. Buy runs
 * a real-money purchase command for that item's key and awards, logs analytics on success and
 * routes back when the command completes. Opening the screen is also reported to analytics.
 */
using System.Linq;
using Assets.game.commands;
using Assets.game.logic.analytics;
using Assets.game.logic.knivesRepo;
using Assets.game.logic.starterpack;
using Assets.game.model.shared.award;
using Assets.game.model.shared.price;
using Assets.game.views.starterpack;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.Purchasing;
using CodeWriter.resources;
using CodeWriter.Unity;
using UnityEngine;

namespace Assets.game.scenes.starterpack
{
    class StarterpackScene : SingleViewScene<StarterpackView, IStarterpackViewModel>
    {
        private readonly Starterpack m_starterpack = Locator.Resolve<Starterpack>();
        private readonly ResourcesService m_resources = Locator.Resolve<ResourcesService>();
        private readonly KnivesRepo m_knivesRepo = Locator.Resolve<KnivesRepo>();
        private readonly IStore m_store = Locator.Resolve<IStore>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        public StarterpackScene()
        {
            CreateView(Defines.UI.Starterpack, new StarterpackViewModel
            {
                title = Atom.Func(() =>
                {
                    var titleKey = m_starterpack.currentItem.name;
                    return Localization.Localize(titleKey);
                }),
                price = Atom.Func(() =>
                {
                    return m_store.GetProductPrice(m_starterpack.currentItem.key);
                }),
                tickets = Atom.Func(()=>
                {
                    // First throws InvalidOperationException if the current item has no Ticket
                    // award; the knife icon below likewise needs a Knife award.
                    var ticketsAward = m_starterpack.currentItem.awards.First(a => a.type == AwardType.Ticket);
                    var amount = ticketsAward.amount;
                    return Localization.Localize("AWARD_AMOUNT", "num", amount);
                }),
                knifeIcon = Atom.Func(()=>
                {
                    var knifeAward = m_starterpack.currentItem.awards.First(a => a.type == AwardType.Knife);
                    var knifeKey = knifeAward.awardKey;
                    return m_resources.LoadSprite(m_knivesRepo.GetKnife(knifeKey).preview);
                }),
                onCloseClick = () =>
                {
                    router.RouteBack(this);
                },
                onBuyClick = Buy
            });

            // Logged after the view is created, using the item that is current at construction.
            m_analytics.OpenStarterpack(m_starterpack.currentItem.key);
        }

        private void Buy()
        {
            context.ExecuteCommand(new BuyItemCommand(m_starterpack.currentItem.key, PriceDef.NewReal(), m_starterpack.currentItem.awards))
                .Then(result =>
                {
                    m_analytics.PurchaseStarterpack(m_starterpack.currentItem.key);
                })
                .WhenComplete(() =>
                {
                    router.RouteBack(this);
                });
        }
    }
}
