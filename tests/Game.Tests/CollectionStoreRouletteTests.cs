/*
 * Drives the collection, store, award reveal and roulette through their views the way a player
 * would, and checks the account's state after each step. Each test asks the shared BootedGame for
 * the main menu and opens a screen from it. The helpers Press, Reveal and Grab wait on the frame
 * loop between actions. Every test runs in the one booted game, so account state carries from test
 * to test; tests choose targets relative to what is active or assert their preconditions first.
 * The last tests call PriceHelper, BuyItemCommand and Roulette directly.
 */
using System;
using System.Linq;
using Assets.game;
using Assets.game.commands;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.roulette;
using Assets.game.logic.skinnerBox;
using Assets.game.model.roulette;
using Assets.game.model.shared.award;
using Assets.game.model.shared.price;
using Assets.game.scenes.helpers;
using Assets.game.views.alertBox;
using Assets.game.views.collection;
using Assets.game.views.collectionDetails;
using Assets.game.views.currencies;
using Assets.game.views.roulette;
using Assets.game.views.store;
using Assets.game.views.storeGrab;
using CodeWriter.Async;
using CodeWriter.Purchasing.Unity;
using CodeWriter.Unity;
using OEPFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static BootedGame;

namespace Game.Tests;

// The collection, the store, the award reveal and the roulette, each opened from the main menu as a player does.
[Collection("game")]
public class CollectionStoreRouletteTests
{
    private readonly BootedGame game;

    /// <summary>
    /// xUnit passes in the single BootedGame that the "game" collection shares, so these tests
    /// never boot the game themselves.
    /// </summary>
    public CollectionStoreRouletteTests(BootedGame game) { this.game = game; }

    /// <summary>
    /// Resolved by its service name on every access, so tests always read the chest's current step
    /// and award state.
    /// </summary>
    private static SkinnerBox chest => Locator.Resolve<SkinnerBox>(Defines.ServiceNames.RouletteSkinnerBox);

    /// <summary>
    /// Stricter than BootedGame.Click: the button must be both active in the hierarchy and
    /// interactable, so pressing a hidden or disabled button fails the test instead of invoking its
    /// handler.
    /// </summary>
    private static void Press(Component view, string button)
    {
        // First throws when no child button has this name; inactive children are searched too.
        Button b = view.GetComponentsInChildren<Button>(true).First(o => o.name == button);
        Assert.True(b.gameObject.activeInHierarchy && b.interactable, $"{view.GetType().Name}.{button} can't be pressed");
        Click(view, button);
    }

    private static StoreGrabView Reveal(string titleKey)
    {
        // Matches the reveal by its localized title, so a reveal left open with another title is
        // not taken for this one.
        Assert.True(UnityPlayer.RunUntil(() => Visible<StoreGrabView>()?.m_title.text == L(titleKey), 10f), titleKey + " reveal did not show");
        return Visible<StoreGrabView>();
    }

    private static void Grab(StoreGrabView view)
    {
        Press(view, "grabButton");
        // Passes once the last visible StoreGrabView is no longer this one, meaning it has closed
        // or another reveal is now on top.
        Assert.True(UnityPlayer.RunUntil(() => Visible<StoreGrabView>() != view, 5f), "the reveal did not close");
    }

    // a shown item of the collection's pages (they render a few frames after the page opens)
    private static T Item<T>(Func<T, bool> match) where T : MonoBehaviour, ICollectionItemView
    {
        // Views whose model is still null have not been bound yet and are skipped.
        Func<T> find = () => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(v => v.gameObject.activeInHierarchy && v.model != null && match(v));
        // The wait result is ignored, so this can return null after 2 s; tests rely on that to
        // assert an item is absent.
        UnityPlayer.RunUntil(() => find() != null, 2f);
        return find();
    }

    private static T Item<T>(string key) where T : MonoBehaviour, ICollectionItemView => Item<T>(v => v.model.key == key);

    private CollectionView OpenCollection()
    {
        // Going through ToMainMenu first lets this open from whatever scene an earlier test left
        // behind.
        Press(game.ToMainMenu(), "collectionButton");
        return WaitFor<CollectionView>();
    }

    // a full chest stops the spins: the player opens it first
    private RouletteView OpenRoulette(bool openFullChest = true)
    {
        Press(game.ToMainMenu(), "rouletteButton");
        RouletteView view = WaitFor<RouletteView>();
        // When the chest is already full, spins are blocked, so it is opened before the view is
        // returned; passing false keeps it closed.
        if (openFullChest && chest.canGrabAward.value) OpenChest(view);
        return view;
    }

    private static void OpenChest(RouletteView view)
    {
        Assert.True(UnityPlayer.RunUntil(() => view.m_skinnerBox.m_openChestButton.gameObject.activeInHierarchy, 5f), "the chest did not unlock");
        Press(view.m_skinnerBox, "openChestButton");
        StoreGrabView grab = Reveal("YOUR_AWARD");
        // Opening the chest resets its step counter to zero.
        Assert.Equal(0, chest.currentStep.value);
        // A chest award is either a knife or a level, so exactly one of the two groups is fully
        // shown and the other is hidden.
        Assert.Equal(1f, grab.m_knifeGroup.alpha + grab.m_levelGroup.alpha);
        Grab(grab);
    }

    [Fact]
    public void CollectionShowsKnivesSetsAndLevelsTabs()
    {
        CollectionView view = OpenCollection();
        // The knives tab is the default and lists both the active knife and knives that are not
        // owned.
        Assert.NotNull(Item<CollectionKnifeView>(account.activeKnife.value));
        Assert.NotNull(Item<CollectionKnifeView>("knife05"));

        Press(view, "setsButton");
        Assert.NotNull(Item<CollectionKnifeView>("knife04"));
        // The sets tab may show a bonus item or a currency item, so either one is accepted.
        Assert.NotNull(Item<CollectionBonusView>(b => true) ?? (Component)Item<CollectionCurrencyView>(c => true));
        // The tab button of the open tab is disabled.
        Assert.False(view.m_setsButton.interactable);

        Press(view, "levelsButton");
        Assert.NotNull(Item<CollectionLevelView>("LEVEL level01"));
        Assert.NotNull(Item<CollectionLevelView>("LEVEL level03"));
        // Level keys carry the "LEVEL " prefix, and knife items disappear once the levels tab is
        // open.
        Assert.Null(Item<CollectionKnifeView>("knife05"));
    }

    [Fact]
    public void CollectionSelectsKnifeAndLevel()
    {
        // Both awards make sure the alternative knife and level are owned before one is selected.
        Give(AwardDef.NewKnifeAward("knife03"));
        Give(AwardDef.NewLevelAward("level02"));
        // Whichever of the two is not active is picked, so the select always changes the value.
        string knife = account.activeKnife.value == "knife01" ? "knife03" : "knife01";
        string level = account.activeLevel.value == "level01" ? "level02" : "level01";

        CollectionView view = OpenCollection();
        Press(Item<CollectionKnifeView>(knife), "selectButton");
        Assert.Equal(knife, account.activeKnife.value);

        Press(view, "levelsButton");
        Press(Item<CollectionLevelView>("LEVEL " + level), "selectButton");
        Assert.Equal(level, account.activeLevel.value);
        // The select button is hidden on the level that is already active.
        Assert.False(Item<CollectionLevelView>("LEVEL " + level).m_selectButton.gameObject.activeSelf);
    }

    [Fact]
    public void CollectionBuysKnifeForTickets()
    {
        // A knife bought by an earlier run would make the buy impossible, so this precondition is
        // asserted first.
        Assert.False(account.HasKnife("knife06"), "knife06 (5 tickets) is owned already");
        Give(AwardDef.NewTicketAward(5));
        int tickets = account.tickets.value;

        OpenCollection();
        CollectionKnifeView item = Item<CollectionKnifeView>("knife06");
        Assert.Equal(L("PRICE_TICKET", "num", 5), item.m_price.text);
        Press(item, "buyButton");
        StoreGrabView grab = Reveal("GREAT_PURCHASE");
        // The tickets are taken and the knife is granted as soon as the reveal shows, before it is
        // grabbed; grabbing the reveal then makes the knife active.
        Assert.Equal(tickets - 5, account.tickets.value);
        Assert.True(account.HasKnife("knife06"));

        Grab(grab);
        Assert.Equal("knife06", account.activeKnife.value);
    }

    // one ad a visit: the game caches the next rewarded ad when a scene opens (Ads.CheckBanner)
    [Fact]
    public void CollectionBuysKnifeForAds()
    {
        Assert.False(account.HasKnife("knife02"), "knife02 (3 ads) is owned already");
        Ads ads = Locator.Resolve<Ads>();
        // Counts down through the 3 ads: each pass reopens the collection, checks the label shows
        // the ads left, and watches one.
        for (int left = 3; left > 0; left--)
        {
            OpenCollection();
            Assert.Equal(L("PRICE_ADS", "num", left), Item<CollectionKnifeView>("knife02").m_price.text);
            Assert.True(UnityPlayer.RunUntil(() => ads.IsCollectionRewardedReady, 5f), "no rewarded ad");
            Press(Item<CollectionKnifeView>("knife02"), "buyButton");
            // The third ad completes the buy, so the label check is skipped and the loop ends with
            // the reveal below.
            if (left == 1) break;
            // After an ad is watched, the label drops by one (3 to 2, then 2 to 1) while the knife
            // is still unowned.
            Assert.True(UnityPlayer.RunUntil(() => Item<CollectionKnifeView>("knife02").m_price.text == L("PRICE_ADS", "num", left - 1), 5f));
            Assert.False(account.HasKnife("knife02"));
        }
        Grab(Reveal("GREAT_PURCHASE"));
        Assert.True(account.HasKnife("knife02"));
        Assert.Equal("knife02", account.activeKnife.value);
    }

    [Fact]
    public void CollectionBuyingKnifeForMoneyAnswersUnpaid()
    {
        Assert.False(account.HasKnife("knife05"), "knife05 (money) is owned already");
        bool purchases = account.hasPurchases.value;
        OpenCollection();
        CollectionKnifeView item = Item<CollectionKnifeView>("knife05");
        // Money prices show the store product's own price text, not a localized key.
        Assert.Equal("99 RUB", item.m_price.text);
        Press(item, "buyButton");
        // With no purchase approved the store fails it; the alert is dismissed and neither
        // ownership nor hasPurchases changes.
        Press(Alert("PURCHASEFAILED_TITLE"), "positioveButton");
        Assert.False(account.HasKnife("knife05"));
        Assert.Equal(purchases, account.hasPurchases.value);
        Assert.True(UnityPlayer.RunUntil(() => Visible<AlertBoxView>() == null, 2f), "the alert did not close");
    }

    [Fact]
    public void CollectionOpensKnifeDetails()
    {
        string knife = account.activeKnife.value;
        OpenCollection();
        Press(Item<CollectionKnifeView>(knife), "showButton");
        CollectionDetailsView details = WaitFor<CollectionDetailsView>();
        // The details model tracks the knife shown and whether that knife is the selected one.
        var model = (CollectionDetailsModel)details.model;
        Assert.Equal(knife, model.knife.value);
        Assert.True(model.selected.value);

        // At one end of the list one arrow is disabled, so whichever arrow can be pressed is used.
        Press(details, details.m_prevButton.interactable ? "prevButton" : "nextButton");
        Assert.NotEqual(knife, model.knife.value);
        // Moving away from the active knife clears the selected flag.
        Assert.False(model.selected.value);
        Press(details, "closeButton");
        Assert.True(UnityPlayer.RunUntil(() => Visible<CollectionDetailsView>() == null, 5f));
        Assert.NotNull(Visible<CollectionView>());
    }

    [Fact]
    public void CollectionGrabsCollectedSetAward()
    {
        Assert.False(account.grabbedKnifeSets.value.Contains("set00"), "set00 is grabbed already");
        // knife04 completes set00, so its bonus item shows as revealed on the sets tab.
        Give(AwardDef.NewKnifeAward("knife04"));
        int gold = account.gold.value;

        CollectionView view = OpenCollection();
        Press(view, "setsButton");
        CollectionBonusView bonus = Item<CollectionBonusView>(b => b.model.revealed.value);
        Press(bonus, "grabButton");
        StoreGrabView grab = Reveal("YOUR_AWARD");
        // Grabbing the set bonus credits 100 gold before the reveal is closed.
        Assert.Equal(L("AWARD_AMOUNT", "num", 100), grab.m_amountText.text);
        Assert.Equal(gold + 100, account.gold.value);
        Assert.Contains("set00", account.grabbedKnifeSets.value);
        Grab(grab);
    }

    [Fact]
    public void StoreSellsTicketPacksOnlyWhenPaid()
    {
        game.ToMainMenu();
        Press(Visible<CurrenciesView>().m_ticketView, "addButton");
        StoreView store = WaitFor<StoreView>();
        // The ticket store lists two packs, 10 and 50 tickets, in that order.
        Assert.Equal(new[] { "x10", "x50" }, store.m_itemViews.Select(v => v.m_amount.text));
        Assert.Equal(new[] { "75 RUB", "299 RUB" }, store.m_itemViews.Select(v => v.m_price.text));
        int tickets = account.tickets.value;

        // The first press has no approval and fails, leaving tickets unchanged.
        Press(store.m_itemViews[0], "buyButton");
        Press(Alert("PURCHASEFAILED_TITLE"), "positioveButton");
        Assert.Equal(tickets, account.tickets.value);

        // Approves the next purchase of the tickets10 product, so the second press completes it.
        UnityStore.ApproveNextPurchase("tickets10");
        Press(store.m_itemViews[0], "buyButton");
        StoreGrabView grab = Reveal("GREAT_PURCHASE");
        Assert.Equal("x10", grab.m_amountText.text);
        Assert.Equal(tickets + 10, account.tickets.value);
        // A completed real-money purchase sets hasPurchases.
        Assert.True(account.hasPurchases.value);
        Grab(grab);
        // Grabbing the reveal returns to the store rather than closing it.
        Assert.NotNull(Visible<StoreView>());
    }

    // the reveal every award goes through: currency shows its amount, a grabbed knife or level becomes active
    [Theory]
    [InlineData(AwardType.Gold)]
    [InlineData(AwardType.Knife)]
    [InlineData(AwardType.Level)]
    public void AwardRevealShowsAndActivatesAward(AwardType type)
    {
        game.ToMainMenu();
        // A knife and level that are not active are chosen, so a grab visibly changes the active
        // one.
        string knife = account.activeKnife.value == "knife03" ? "knife01" : "knife03";
        string level = account.activeLevel.value == "level02" ? "level01" : "level02";
        AwardDef award = type == AwardType.Gold ? AwardDef.NewGoldAward(25) : type == AwardType.Knife ? AwardDef.NewKnifeAward(knife) : AwardDef.NewLevelAward(level);
        Give(award);
        // The award was already granted by Give; this opens only the reveal for it.
        Locator.Resolve<IAppRouter>().OpenGrab(L("YOUR_AWARD"), award);
        StoreGrabView view = Reveal("YOUR_AWARD");
        // Exactly the group matching the award type is shown (alpha 1) and the others are hidden
        // (alpha 0).
        Assert.Equal(type == AwardType.Gold ? 1 : 0, view.m_currencyGroup.alpha);
        Assert.Equal(type == AwardType.Knife ? 1 : 0, view.m_knifeGroup.alpha);
        Assert.Equal(type == AwardType.Level ? 1 : 0, view.m_levelGroup.alpha);
        if (type == AwardType.Gold) Assert.Equal("x25", view.m_amountText.text);

        Grab(view);
        // Only a knife award changes the active knife, and only a level award changes the active
        // level.
        Assert.Equal(type == AwardType.Knife, account.activeKnife.value == knife);
        Assert.Equal(type == AwardType.Level, account.activeLevel.value == level);
    }

    // one spin: the fee is taken, the chest fills, exactly one award is granted and revealed
    private static void Spin(RouletteView view, string button, int goldPaid, int ticketsPaid, Action answer = null)
    {
        // Balances are captured before the press so the award can be isolated from the fee.
        int gold = account.gold.value, tickets = account.tickets.value, knives = account.knives.value.Length;
        int step = chest.currentStep.value;
        Press(view, button);
        answer?.Invoke();
        Grab(Reveal("YOUR_AWARD"));
        // Adding the paid fee back cancels the fee, so each entry is only what the spin won; for
        // example 100 gold paid and 40 gold won gives 40 in the gold entry.
        int[] won = { account.gold.value - gold + goldPaid, account.tickets.value - tickets + ticketsPaid, account.knives.value.Length - knives };
        // Exactly one of gold, tickets or knives rises, and none falls below its pre-spin value.
        Assert.Equal(1, won.Count(n => n > 0));
        Assert.Equal(0, won.Count(n => n < 0));
        // The chest advances one step per spin while it still has a next award, and stays put
        // otherwise.
        Assert.Equal(chest.hasNextAward.value ? step + 1 : step, chest.currentStep.value);
    }

    [Fact]
    public void RouletteSpinsForGoldAndTickets()
    {
        // Granting exactly the current fee makes the spin affordable whatever the balance was.
        Give(AwardDef.NewGoldAward(account.spinGoldFee.value));
        RouletteView view = OpenRoulette();
        int fee = account.spinGoldFee.value;
        Assert.Equal(L("ROULETTE_FEE_GOLD", "num", fee), view.m_goldFeeText.text);
        Spin(view, "playGoldButton", fee, 0);
        // The fee must grow after a spin; a fee of 300 is let through without growing.
        Assert.True(account.spinGoldFee.value > fee || fee == 300, "the gold fee did not grow");

        Give(AwardDef.NewTicketAward(account.spinTicketsFee.value));
        view = OpenRoulette();
        fee = account.spinTicketsFee.value;
        Assert.Equal(L("ROULETTE_FEE_TICKET", "num", fee), view.m_ticketFeeText.text);
        Spin(view, "playTicketButton", 0, fee);
        Assert.True(account.spinTicketsFee.value > fee || fee == 3, "the ticket fee did not grow");
    }

    [Fact]
    public void RouletteWithoutGoldOffersAdOrAlert()
    {
        RouletteView view = OpenRoulette();
        // Gold is set directly on the account, and two frames let the view refresh its fee label.
        account.gold.value = 0;
        UnityPlayer.RunFrames(2);
        Press(view, "playGoldButton");
        // With no gold at all, only a plain alert is shown; declining it leaves the balance at 0.
        Press(Alert("ROULETTE_NO_GOLD_POPUP_TITLE"), "negativeButton");
        Assert.Equal(0, account.gold.value);

        // more than half the fee: an ad is offered for the rest (declined here: a spin could drop the knives the buys need)
        int fee = account.spinGoldFee.value, gold = fee * 3 / 4;
        // Gold is three quarters of the fee in integer math, e.g. a fee of 100 gives 75, and the
        // label offers an ad for the remaining 25.
        Give(AwardDef.NewGoldAward(gold));
        Assert.True(UnityPlayer.RunUntil(() => view.m_goldFeeText.text == L("ROULETTE_FEE_GOLD_ADS", "num", gold, "ads_num", fee - gold), 5f), "no ad offer");
        Press(view, "playGoldButton");
        Press(Alert("ROULETTE_NO_GOLD_ADS_POPUP_TITLE"), "negativeButton");
        Assert.True(UnityPlayer.RunUntil(() => Visible<AlertBoxView>() == null, 2f));
        Assert.Equal(gold, account.gold.value);
        // Declining the ad offer spends nothing and leaves the fee unchanged.
        Assert.Equal(fee, account.spinGoldFee.value);
    }

    [Fact]
    public void RouletteWithoutTicketsOffersStore()
    {
        RouletteView view = OpenRoulette();
        account.tickets.value = 0;
        UnityPlayer.RunFrames(2);
        // With zero tickets, the ticket label switches to its locked form.
        Assert.Equal(L("ROULETTE_FEE_TICKET_LOCKED", "num", account.spinTicketsFee.value), view.m_ticketFeeText.text);
        Press(view, "playTicketButton");
        // The positive answer leads to the ticket store.
        Press(Alert("ROULETTE_NO_TICKET_POPUP_TITLE"), "positioveButton");
        WaitFor<StoreView>();
    }

    [Fact]
    public void RouletteChestFillsAndOpens()
    {
        // The chest needs a next award to fill toward; if every award is taken the test cannot
        // run.
        Assert.True(chest.hasNextAward.value, "every chest award is taken");
        string award = chest.nextAwardKey.value;
        // Spins with tickets until the chest reaches its total steps, at most 5 spins, without
        // opening it in between.
        for (int i = 0; i < 5 && chest.currentStep.value < chest.totalSteps.value; i++)
        {
            Give(AwardDef.NewTicketAward(account.spinTicketsFee.value));
            Spin(OpenRoulette(false), "playTicketButton", 0, account.spinTicketsFee.value);
        }
        RouletteView view = OpenRoulette(false);
        int tickets = account.tickets.value;
        Press(view, "playTicketButton");
        // With the chest full, pressing spin takes no tickets and shows no alert.
        Assert.Equal(tickets, account.tickets.value);
        Assert.Null(Visible<AlertBoxView>());

        OpenChest(view);
        // Opening the chest moves on to a different next award.
        Assert.NotEqual(award, chest.nextAwardKey.value);
    }

    // what each price shows and whether it can be bought
    [Fact]
    public void PriceHelperPricesAndRequirements()
    {
        game.ToMainMenu();
        var prices = new PriceHelper();
        // A free price shows no text and CanBuy is false for it.
        Assert.Equal(string.Empty, prices.GetLocalizedPrice("knife01", new PriceDef { type = PriceType.Free }));
        Assert.False(prices.CanBuy("knife01", new PriceDef { type = PriceType.Free }));
        Assert.Equal(L("PRICE_TICKET", "num", 7), prices.GetLocalizedPrice("x", new PriceDef { type = PriceType.Tickets, amount = 7 }));
        Assert.Equal(L("PRICE_ADS", "num", 4), prices.GetLocalizedPrice("never-watched", new PriceDef { type = PriceType.Ads, amount = 4 }));
        // Real prices are looked up by product key; an unknown key shows the unavailable text.
        Assert.Equal("149 RUB", prices.GetLocalizedPrice("starterpack1", PriceDef.NewReal()));
        Assert.Equal(L("PRICE_UNAVAILABLE"), prices.GetLocalizedPrice("no-such-product", PriceDef.NewReal()));

        // Each award maps to its own requirement text; a knife with no requirement gives an empty
        // string.
        Assert.Equal(string.Empty, prices.GetLocalizedRequirement(AwardDef.NewKnifeAward("knife06")));
        Assert.Equal(L("LEVEL03_REQUIREMENT"), prices.GetLocalizedRequirement(AwardDef.NewLevelAward("level03")));
        Assert.Equal(L("COLLECTION_ROULETTE_BOX_AWARD"), prices.GetLocalizedRequirement(AwardDef.NewKnifeAward("knife03")));
        Assert.Equal(L("COLLECTION_NOTHING_REQUIRED"), prices.GetLocalizedRequirement(AwardDef.NewLevelAward("level01")));
    }

    /// <summary>
    /// Both fields null means the command had not settled within the frames that were run.
    /// </summary>
    private class Outcome { public BuyItemCommandResult? result; public Exception error; }

    private static Outcome Buy(PriceDef price, AwardDef award)
    {
        var outcome = new Outcome();
        // The command's result and any exception are recorded through the promise callbacks.
        Locator.Resolve<IAppContext>().ExecuteCommand(new BuyItemCommand("knife06", price, award))
            .Then(r => { outcome.result = r; })
            .Catch<Exception>(ex => outcome.error = ex);
        // Five frames give the command time to fail, or to reach its reveal, before the outcome is
        // read.
        UnityPlayer.RunFrames(5);
        return outcome;
    }

    // a buy takes its price or grants nothing
    [Fact]
    public void BuyItemPaysBeforeGranting()
    {
        game.ToMainMenu();
        // Two tickets against a price of 3 must fail with NotEnoughCurrencyException and take
        // nothing.
        account.tickets.value = 2;
        Outcome buy = Buy(new PriceDef { type = PriceType.Tickets, amount = 3 }, AwardDef.NewGoldAward(7));
        Assert.IsType<NotEnoughCurrencyException>(buy.error);
        Assert.Equal(2, account.tickets.value);

        int gold = account.gold.value;
        buy = Buy(new PriceDef { type = PriceType.Tickets, amount = 2 }, AwardDef.NewGoldAward(7));
        // With two tickets for a price of 2, tickets drop to 0 and the 7 gold is granted before
        // the reveal closes.
        Assert.Equal(0, account.tickets.value);
        Assert.Equal(gold + 7, account.gold.value);
        // The result stays pending until the GREAT_PURCHASE reveal is grabbed, and only then does
        // it become Success.
        Assert.Null(buy.result);
        Grab(Reveal("GREAT_PURCHASE"));
        Assert.True(UnityPlayer.RunUntil(() => buy.result == BuyItemCommandResult.Success, 2f));
    }

    /// <summary>
    /// One gold category that gives 2 items per round, and one ticket category that gives 1 item
    /// per round.
    /// </summary>
    private const string RouletteConfig = @"{""categories"":[
        {""type"":""gold"",""count"":2,""items"":[
            {""type"":""gold"",""amount_type"":""fee_percent"",""amount"":0.5,""amount_min"":10,""amount_max"":60,""probability"":2,""probability_decrease"":1.5}]},
        {""type"":""ticket"",""count"":1,""items"":[{""type"":""ticket"",""amount_type"":""single"",""amount"":3,""probability"":1}]}]}";

    // amounts follow the gold fee within their bounds; each category gives its count per round, then all reset
    [Fact]
    public void RouletteAmountsAndRounds()
    {
        var roulette = new Roulette(new RouletteDef(RawNode.Parse(RouletteConfig)));
        RouletteCategory gold = roulette.GetCategories().First(), ticket = roulette.GetCategories().Last();
        RouletteItem goldItem = roulette.GetItems(gold).Single();
        // Gold is half the fee, held between 10 and 60: a fee of 0 gives 10, 50 gives 25, 100
        // gives 50, and 300 would be 150 but is capped at 60.
        foreach (var (fee, amount) in new[] { (0, 10), (50, 25), (100, 50), (300, 60) })
        {
            roulette.UpdateItemsAmounts(fee);
            Assert.Equal(amount, goldItem.amount.Get());
        }
        Assert.Equal(3, roulette.GetItems(ticket).Single().amount.Get());
        // An unknown amount type such as "percent" is rejected when the amount is built.
        Assert.Throws<ArgumentOutOfRangeException>(() => new RouletteItemAmount(roulette, new RouletteItemDef { amountType = "percent" }));

        // The gold category starts with probability 2, matching its one item.
        Assert.Equal(2f, gold.probability);
        gold.goods++;
        // As asserted, each recalculation after a win lowers the item's probability, from 2 to 0.5
        // and then to 0.
        gold.RecalculateProbabilities(goldItem);
        Assert.Equal(0.5f, goldItem.probability);
        gold.RecalculateProbabilities(goldItem);
        Assert.Equal(0f, goldItem.probability);
        roulette.Refresh();
        // Refresh brings the category back to 1 while one of its 2 items has been given.
        Assert.Equal(1f, gold.probability);

        gold.goods++;
        roulette.Refresh();
        // Once the gold category has given its count of 2, its probability is 0.
        Assert.Equal(0f, gold.probability);
        ticket.goods++;
        roulette.Refresh();
        // When the ticket category also reaches its count, every category is full and a refresh
        // resets gold and its item to 2.
        Assert.Equal(2f, gold.probability);
        Assert.Equal(2f, goldItem.probability);

        ticket.goods += 2;
        roulette.Refresh();
        // Refresh also puts the ticket category's goods back to 0 after they go past its count.
        Assert.Equal(0, ticket.goods);
    }
}
