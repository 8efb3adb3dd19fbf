/*
 * Store screen selling ticket packs. The item list is built once at construction from StoreRepo;
 * each entry has an amount label, a localized real-money price and a buy action. Buying runs a
 * purchase command with a ticket award of the item's amount, then logs analytics and asks the ads
 * service to check the banner.
 */
using System;
using System.Linq;
using Assets.game.commands;
using Assets.game.logic.ads;
using Assets.game.logic.analytics;
using Assets.game.logic.storeRepo;
using Assets.game.logic.weekBonus;
using Assets.game.model.shared.award;
using Assets.game.model.shared.price;
using Assets.game.model.store;
using Assets.game.scenes.helpers;
using Assets.game.views.store;
using Assets.game.views.weekBonus;
using Assets.game.views.weekBonus.items;
using CodeWriter.Async;
using CodeWriter.Localization;
using CodeWriter.resources;
using CodeWriter.Unity;
using OEPFramework;

namespace Assets.game.scenes.store
{
    sealed class StoreScene : SingleViewScene<StoreView, IStoreViewModel>
    {
        private readonly RawNode m_settings;
        private readonly StoreRepo m_storeRepo = Locator.Resolve<StoreRepo>();
        private readonly IAnalytics m_analytics = Locator.Resolve<IAnalytics>();
        private readonly Ads m_ads = Locator.Resolve<Ads>();
        private readonly PriceHelper m_priceHelper = new PriceHelper();

        public StoreScene()
        {
            CreateView(Defines.UI.Store, new StoreViewModel
            {
                items = m_storeRepo.items.Select(item => CreateItemModel(item)).ToArray()
            });

            m_analytics.OpenStore();
        }

        protected override bool? backButtonVisible { get { return true; } }
        protected override bool? ticketsVisible { get { return true; } }
        protected override bool? goldVisible { get { return true; } }
        private IStoreItemModel CreateItemModel(StoreItemDef def)
        {

            var itemModel = new StoreItemModel();
            itemModel.amount = Atom.Func(()=>Localization.Localize("AWARD_AMOUNT", "num", def.amount));
            itemModel.price = Atom.Func(() => m_priceHelper.GetLocalizedPrice(def.key, PriceDef.NewReal()));
            // Each closure captures its own def, so every button buys its own pack.
            itemModel.onBuy = () => BuyTickets(def);

            return itemModel;
        }
        private void BuyTickets(StoreItemDef def)
        {
            var key = def.key;
            var price = PriceDef.NewReal();
            var award = AwardDef.NewTicketAward(def.amount);

            context.ExecuteCommand(new BuyItemCommand(key, price, new[] { award }))
                .Then(result =>
                {
                    m_analytics.PurchaseTicket(key);
                })
                .Then(()=>
                {
                    m_ads.CheckBanner();
                });

        }
    }
}
