// The jobs the main menu leads to, each played from the menu through the game's own scenes.
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Assets.game.logic.account;
using Assets.game.logic.ads;
using Assets.game.logic.adsTimeBonus;
using Assets.game.logic.quests;
using Assets.game.logic.rateUs;
using Assets.game.logic.weekBonus;
using Assets.game.scenes.alertBox;
using Assets.game.views.alertBox;
using Assets.game.views.authors;
using Assets.game.views.currencies;
using Assets.game.views.leaderboard;
using Assets.game.views.questNext;
using Assets.game.views.rateUs;
using Assets.game.views.settings;
using Assets.game.views.starterpack;
using Assets.game.views.store;
using Assets.game.views.storeGrab;
using Assets.game.views.vkPromo;
using Assets.game.views.weekBonus;
using Assets.game.views.weekBonus.items;
using CodeWriter.Async;
using CodeWriter.Audio;
using CodeWriter.Purchasing;
using CodeWriter.Purchasing.Unity;
using CodeWriter.Storage;
using CodeWriter.Unity;
using UnityEngine;
using Xunit;
using static BootedGame;

/// <summary>
/// Tests in one xUnit collection do not run in parallel, and all of these share the booted game and
/// its account, so each starts from ToMainMenu and most end there too.
/// </summary>
[Collection("game")]
public class MenuJobsTests
{
    private readonly BootedGame game;
    public MenuJobsTests(BootedGame game) { this.game = game; }

    /// <summary>
    /// Resolved on each access, so it always gives the locator's current Ads service.
    /// </summary>
    private static Ads adsLogic => Locator.Resolve<Ads>();

    /// <summary>
    /// Clicks the named button on any view and returns the view of type T once it shows.
    /// </summary>
    private static T Open<T>(Component view, string button) where T : MonoBehaviour
    {
        Click(view, button);
        return WaitFor<T>();
    }

    /// <summary>
    /// Clicks an alert button and waits up to 3 s for the alert to go; the wait is not asserted, so
    /// an alert that stays fails a later check, not this one.
    /// </summary>
    private static void Answer(AlertBoxView alert, string button)
    {
        Click(alert, button);
        UnityPlayer.RunUntil(() => !alert.gameObject.activeInHierarchy, 3f);
    }

    // the menu's quest skip, taking each ad it asks for
    private static QuestNextView SkipQuestForAds(Component menu, Action<AlertBoxView, int> onAsk = null)
    {
        // The number of ads is read once, before the click, and counts down one per ad the player
        // takes.
        var quests = Locator.Resolve<Quests>();
        Click(menu, "skipQuestButton");
        // For example, with adsToSkip 2 the alert is answered twice and onAsk gets 2, then 1; with
        // 0 there is no alert and the next quest view is awaited at once.
        for (int ads = quests.adsToSkip; ads > 0; ads--)
        {
            var alert = Alert("QUEST_SKIP_POPUP_TITLE"); // asked again after each ad while more are needed
            onAsk?.Invoke(alert, ads);
            // The wait is not asserted: accepting before an ad is ready fails at the next alert or
            // view instead.
            UnityPlayer.RunUntil(() => adsLogic.IsSkipQuestRewardedReady, 10f); // the stand-in loads the next ad in a moment
            Answer(alert, "positioveButton");
        }
        // The next-quest view comes once the last ad is taken.
        return WaitFor<QuestNextView>();
    }

    // the award reveal that ends a grant: its title, then the player grabs it
    private static void Grab(string title)
    {
        // A longer wait than the default, because the reveal follows an ad, a purchase or a grant
        // that may take a while.
        var grab = WaitFor<StoreGrabView>(15f);
        Assert.Equal(title, grab.m_title.text);
        Click(grab, "grabButton");
        // The second lets the grab finish before the caller reads the account.
        Wait(1f);
    }

    [Fact]
    public void WeekBonus_ShowsTheDaysAndTheCountdownAndGrantsTheDaysAward()
    {
        game.ToMainMenu();
        var weekBonus = Locator.Resolve<WeekBonus>();
        // Day 1 is reached by the menu visit alone; the bonus is not yet ready to take.
        Assert.Equal(1, weekBonus.currentDay.value); // the first menu visit starts day 1
        // day 1 is ready interval_first (60 s by the clock) after that visit
        for (var clock = Stopwatch.StartNew(); !weekBonus.canGetNextBonus.value && clock.Elapsed.TotalSeconds < 75; Thread.Sleep(100))
            UnityPlayer.RunFrames(6);
        // The loop above waits up to 75 s of wall time, running six frames per 100 ms, and is not
        // asserted. Reopening the menu is what shows the week bonus view once a day is ready.
        router.OpenMainMenu(); // as the end of a game or the next launch does

        var view = WaitFor<WeekBonusView>();
        // The day views are found through their shared interface and cast to MonoBehaviour, giving
        // one entry per day.
        var days = view.GetComponentsInChildren<IWeekBonusItemView>().Cast<MonoBehaviour>().ToArray();
        Assert.Equal(7, days.Length);
        Assert.Single(days.OfType<WeekBonusKnifeItemView>());
        // Dynamic reaches the m_today and m_dayText fields of each day view; only the current day
        // has its marker active.
        var today = days.Cast<dynamic>().Where(d => ((GameObject)d.m_today).activeSelf).ToArray();
        Assert.Single(today);
        Assert.Equal(L("DAILYBONUS_VIEW_DAY_LABEL", "num", 1), (string)today[0].m_dayText.text);
        // The grab button is enabled only while the day's bonus is ready.
        Assert.True(view.m_grabButton.interactable);

        int gold = account.gold.value;
        Click(view, "grabButton");
        Grab(L("DAILYBONUS_REWARD_TITLE"));
        // Day 1 grants 50 gold, and taking it moves the bonus to day 2.
        Assert.Equal(gold + 50, account.gold.value);
        Assert.Equal(2, weekBonus.currentDay.value);

        // day 2 counts down a full interval (a day)
        router.OpenWeekBonus();
        view = WaitFor<WeekBonusView>();
        Assert.False(view.m_grabButton.interactable);
        // The next day waits a full day, and a few seconds have passed, so 86400 s less those
        // seconds shows as 23 h 59 min.
        Assert.Equal(L("TIME_H_M", "hour", 23, "min", 59), view.m_timeLeftText.text);
        game.ToMainMenu();
    }

    [Fact]
    public void AdsTimeBonus_GivesTheFirstGiftAtOnceAlsoAfterARestartThenOffersAnAd()
    {
        var menu = game.ToMainMenu();
        var bonus = Locator.Resolve<AdsTimeBonus>();
        // as the first-run tutorial leaves it: the first gift granted (AdsTimeBonus.GrantFirst), not taken yet
        ((Atom<bool>)typeof(AdsTimeBonus).GetField("m_isFirst", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(bonus)).value = true;
        // m_isFirst is set through reflection so that GrantFirst makes the first gift ready, as
        // the tutorial would.
        bonus.GrantFirst();
        // The player started below reads the same data path, so the storage is saved first or the
        // restarted game would not see the gift.
        Locator.Resolve<IStorage>().Save();
        // the game started again still has it ready: a tap grants it, no ad is offered
        using (var player = new Player(BootedGame.dataPath).Start())
        {
            // Line gives a non-negative index once the line has appeared; the joined output
            // becomes the failure message.
            Assert.True(player.Line("[Router] MainMenuScene") >= 0, string.Join("\n", player.lines));
            player.Send("click bonusView");
            Assert.True(player.Line("[GrantAwardCommand] Completed, award=[Gold") >= 0, string.Join("\n", player.lines));
            // No alert scene in the restarted game means the first gift was granted without asking
            // for an ad.
            Assert.DoesNotContain(player.lines, l => l.Contains("[Router] AlertBoxScene"));
        }

        // the first one is free: award_min 50 or half a spin's fee
        int gold = account.gold.value, fee = account.spinGoldFee.value;
        Click(menu, "bonusView");
        Grab(L("YOUR_AWARD"));
        // The first gift is the larger of 50 and half a spin's fee: a fee of 60 gives 50, a fee of
        // 200 gives 100.
        Assert.Equal(gold + Math.Max(50, (int)(fee * 0.5f)), account.gold.value);
        gold = account.gold.value;
        Assert.False(bonus.hasBonus.value);
        UnityPlayer.RunFrames(2);
        // Once the gift is taken the bonus shows a countdown, so its text is not empty.
        Assert.NotEqual(string.Empty, menu.m_bonusView.m_timeLeftText.text);

        Click(menu, "bonusView");
        // Declining the ad grants nothing.
        Answer(Alert("ADSTIMEBONUS_SKIP_POPUP_TITLE"), "negativeButton");
        Assert.Equal(gold, account.gold.value);

        Click(menu, "bonusView");
        // The ad must be ready before the alert is accepted, or no award would follow.
        UnityPlayer.RunUntil(() => adsLogic.IsAdsTimeBonusRewardedReady, 10f);
        Answer(Alert("ADSTIMEBONUS_SKIP_POPUP_TITLE"), "positioveButton");
        Grab(L("YOUR_AWARD"));
        // Each later bonus is the larger of 20 and 30% of the fee: a fee of 50 gives 20, a fee of
        // 100 gives 30.
        Assert.Equal(gold + Math.Max(20, (int)(fee * 0.3f)), account.gold.value);
    }

    [Fact]
    public void QuestSkip_TakesTheAdsItAsksForThenShowsTheNextQuest()
    {
        var menu = game.ToMainMenu();
        var quests = Locator.Resolve<Quests>();
        int num = quests.currentQuestNum, gold = account.gold.value;
        Assert.True(menu.m_skipQuestButton.gameObject.activeSelf);
        // Each ask shows how many ads are still needed, and the quest number stays the same until
        // the last ad is taken.
        var next = SkipQuestForAds(menu, (alert, ads) =>
        {
            Assert.Equal(L("PRICE_ADS", "num", ads), alert.m_positiveText.text);
            Assert.Equal(num, quests.currentQuestNum);
        });
        Assert.Equal(num + 1, quests.currentQuestNum);
        Assert.Equal(L("QUEST_PROGRESS", "current", quests.currentQuestValue, "total", quests.currentQuestTotal), next.m_questNumber.text);
        // The skip is paid for with ads alone, so the gold does not change.
        Assert.Equal(gold, account.gold.value);
        game.ToMainMenu();
    }

    [Fact]
    public void RateUs_ComesEveryThirdCompletedQuestUntilRatedFiveStars()
    {
        var menu = game.ToMainMenu();
        var rateUs = Locator.Resolve<RateUs>();
        var quests = Locator.Resolve<Quests>();
        var storage = Locator.Resolve<IStorage>(Assets.game.Defines.ServiceNames.LocalStorage);
        // The rate-us count of completed quests is set to 2, so the next completed quest is the
        // third.
        storage.SetInt("rateUs.quests", 2); // two quests completed
        quests.currentQuest.Reset();
        // a skip the player declines completes no quest and does not count
        Click(menu, "skipQuestButton");
        // A declined skip completes no quest, so no rate-us view appears even after 30 frames.
        Answer(Alert("QUEST_SKIP_POPUP_TITLE"), "negativeButton");
        UnityPlayer.RunFrames(30);
        Assert.Null(Visible<RateUsView>());
        SkipQuestForAds(menu); // the third
        var view = WaitFor<RateUsView>();
        // The rate button stays disabled until a star is picked.
        Assert.False(view.m_rateUsButton.interactable);
        // Escape is the back key; the view stays, so the player has to answer.
        Input.SimulateKey(KeyCode.Escape); // no way round an answer
        UnityPlayer.RunFrames(10);
        Assert.NotNull(Visible<RateUsView>());

        // Cancel closes the view without a rating, so the view is still shown again later.
        Click(view, "cancelButton");
        Assert.True(UnityPlayer.RunUntil(() => Visible<RateUsView>() == null, 5f));

        // Five completed quests put the next one at six, again a multiple of three.
        storage.SetInt("rateUs.quests", 5);
        quests.currentQuest.Reset();
        SkipQuestForAds(menu); // the sixth
        view = WaitFor<RateUsView>();
        Click(view, "starButtons4");
        // Picking a star enables the rate button.
        Assert.True(view.m_rateUsButton.interactable);
        Click(view, "rateUsButton");
        Assert.True(UnityPlayer.RunUntil(() => Visible<RateUsView>() == null, 5f));
        // Rating opens the store link from AppSettings, and afterwards the rate-us view is no
        // longer due.
        Assert.Equal(Locator.Resolve<Assets.game.scenes.AppSettings>().storeUrl, Application.openedUrls.Last());
        Assert.False(rateUs.shouldShowRateUs);
    }
    [Fact]
    public void Starterpack_OffersThePackAndGrantsItOnlyWhenPaid()
    {
        var menu = game.ToMainMenu();
        Assert.True(menu.m_starterpackButton.gameObject.activeSelf); // active for its first 12 hours
        Assert.NotEqual(string.Empty, menu.m_starterpackTimeLeft.text);
        int tickets = account.tickets.value;

        var offer = Open<StarterpackView>(menu, "starterpackButton");
        Assert.Equal(L("STARTERPACK1_NAME"), offer.m_titleText.text);
        Assert.Equal("149 RUB", offer.m_priceText.text);
        Assert.Equal(L("AWARD_AMOUNT", "num", 10), offer.m_ticketsText.text);
        Click(offer, "buyButton");
        // No purchase was approved, so buying fails with an alert and grants no tickets.
        Answer(Alert("PURCHASEFAILED_TITLE"), "positioveButton");
        Assert.Equal(tickets, account.tickets.value);

        // Only the next purchase of this product is approved, so the second buy succeeds.
        UnityStore.ApproveNextPurchase("starterpack1");
        Click(Open<StarterpackView>(menu, "starterpackButton"), "buyButton");
        // The pack's grant is shown as two reveals with the same title, one for each of its
        // awards: the tickets and the knife.
        Grab(L("GREAT_PURCHASE"));
        Grab(L("GREAT_PURCHASE"));
        Assert.Equal(tickets + 10, account.tickets.value);
        Assert.True(account.HasKnife("knife05"));
        // A paid pack marks the account as having purchases.
        Assert.True(account.hasPurchases.value);
        game.ToMainMenu();
    }

    [Fact]
    public void Settings_TogglesSwitchLanguageConnectRestoreAndShowAuthors()
    {
        var settings = Open<SettingsView>(game.ToMainMenu(), "settingsButton");
        Assert.Equal(L("SETTINGS_ON"), settings.m_soundText.text);
        // The sound button mutes the music group and its label switches to off; a second click
        // turns it back on.
        Click(settings, "soundButton");
        Assert.True(Audio.isGroupMuted(Assets.game.Defines.AudioTags.MUSIC));
        Assert.Equal(L("SETTINGS_OFF"), settings.m_soundText.text);
        Click(settings, "soundButton");
        Assert.False(Audio.isGroupMuted(Assets.game.Defines.AudioTags.MUSIC));
        // The effects button mutes the effects group on its own.
        Click(settings, "effectsButton");
        Assert.True(Audio.isGroupMuted(Assets.game.Defines.AudioTags.EFFECTS));
        Assert.Equal(L("SETTINGS_OFF"), settings.m_effectsText.text);
        Click(settings, "effectsButton");
        Assert.Equal(L("SETTINGS_ON"), settings.m_effectsText.text);

        Assert.Equal("English", settings.m_langText.text);
        // Literal strings check the other language's labels directly. The view is fetched again
        // while waiting, and reassigned afterwards, because after the switch the old instance is
        // not checked again.
        Click(settings, "langButton");
        Assert.True(UnityPlayer.RunUntil(() => Visible<SettingsView>()?.m_langText.text == "Русский", 5f));
        Assert.Equal("Вкл", Visible<SettingsView>().m_soundText.text);
        Click(Visible<SettingsView>(), "langButton");
        Assert.True(UnityPlayer.RunUntil(() => Visible<SettingsView>()?.m_soundText.text == "On", 5f));
        settings = Visible<SettingsView>();

        Assert.Equal(L("SETTINGS_DISCONNECTED"), settings.m_socialText.text);
        Click(settings, "socialButton");
        // Connecting and disconnecting can take up to 30 s each.
        Assert.True(UnityPlayer.RunUntil(() => settings.m_socialText.text == L("SETTINGS_CONNECTED"), 30f));
        Click(settings, "socialButton");
        Assert.True(UnityPlayer.RunUntil(() => settings.m_socialText.text == L("SETTINGS_DISCONNECTED"), 30f));

        Click(settings, "restoreButton");
        // Restore answers with an alert, which is dismissed here.
        Answer(Alert("RESTOREPURCHASES_TITLE"), "positioveButton");

        Open<AuthorsView>(settings, "authorsButton");
        // The header's back button closes the authors view and returns to settings.
        Click(Visible<CurrenciesView>(), "backButton");
        Assert.True(UnityPlayer.RunUntil(() => Visible<AuthorsView>() == null && Visible<SettingsView>() != null, 5f));
        game.ToMainMenu();
    }

    [Fact]
    public void ResetAccount_AsksFirstAndNoKeepsTheAccount()
    {
        var settings = Open<SettingsView>(game.ToMainMenu(), "settingsButton");
        int gold = account.gold.value;
        Click(settings, "resetAccountButton");
        var alert = Alert("RESETACCOUNT_TITLE");
        Assert.Equal(L("RESETACCOUNT_DESC"), alert.m_message.text);
        Assert.Equal(L("RESETACCOUNT_OK"), alert.m_positiveText.text);
        Assert.Equal(L("RESETACCOUNT_NO"), alert.m_negativeText.text);
        // This alert shows no timer.
        Assert.False(alert.m_timerIndicator.activeSelf);
        Answer(alert, "negativeButton");
        // Answering no leaves the app running and the account's gold unchanged.
        Assert.False(UnityPlayer.isQuitting);
        Assert.Equal(gold, account.gold.value);
        Assert.NotNull(Visible<SettingsView>());

        // an alert opened with no answer to wait for closes on its close button and on back
        router.PushScene(() => new AlertBoxScene("title", "message"), overlay: false);
        // This alert was pushed with no answer awaited, so its close button is invoked directly.
        alert = WaitFor<AlertBoxView>();
        alert.m_closeButton.onClick.Invoke();
        Assert.True(UnityPlayer.RunUntil(() => Visible<AlertBoxView>() == null, 3f), "the alert did not close");
        router.PushScene(() => new AlertBoxScene("title", "message"), overlay: false);
        WaitFor<AlertBoxView>();
        // Escape is the back key, and back closes the alert as well.
        Input.SimulateKey(KeyCode.Escape);
        Assert.True(UnityPlayer.RunUntil(() => Visible<AlertBoxView>() == null, 3f), "back did not close the alert");
        Assert.NotNull(Visible<SettingsView>());
        game.ToMainMenu();
    }

    [Fact]
    public void CurrencyHeader_FollowsTheAccountAndItsPlusOpensTheStore()
    {
        game.ToMainMenu();
        var header = Visible<CurrenciesView>();
        Assert.Equal(account.gold.value.ToString(), header.m_goldView.m_amount.text);
        // The header follows a change to the account within two frames; the tickets are taken back
        // right after the check.
        account.tickets.value += 3;
        UnityPlayer.RunFrames(2);
        Assert.Equal(account.tickets.value.ToString(), header.m_ticketView.m_amount.text);
        account.tickets.value -= 3;
        // The plus button on the ticket counter opens the store.
        Open<StoreView>(header.m_ticketView, "addButton");
        Click(header, "backButton");
        Assert.True(UnityPlayer.RunUntil(() => Visible<StoreView>() == null, 5f));
        game.ToMainMenu();
    }

    [Fact]
    public void LeaderboardAndVk_ShowWhatTheStandInsGive()
    {
        var menu = game.ToMainMenu();
        var board = Open<LeaderboardView>(menu, "leaderboardButton");
        // Single asserts that the board shows exactly one entry for the player, and that entry
        // carries the player's best score.
        var self = board.GetComponentsInChildren<UserScoreView>().Single();
        Assert.Equal(account.bestScore.value.ToString(), self.m_score.text);
        menu = game.ToMainMenu();

        var top = Open<VKLeaderboardView>(menu, "topButton");
        Assert.True(top.m_notLoggedInRoot.activeSelf);
        Click(top, "loginButton");
        // After login one user is listed, the player.
        Assert.True(top.m_loggedInRoot.activeSelf);
        Assert.Single(top.GetComponentsInChildren<VKUserView>()); // the player; no friends play
        Click(top, "friendsOnlyButton");
        // Friends-only leaves no entries, because no friend is listed.
        Assert.Empty(top.GetComponentsInChildren<VKUserView>());
        menu = game.ToMainMenu();

        var promo = Open<VKPromoView>(menu, "vkButton");
        // The login above still holds here.
        Assert.False(promo.m_notLoggedInRoot.activeSelf); // still signed in
        int tickets = account.tickets.value;
        Assert.True(promo.m_grabRoot.activeSelf);
        Click(promo, "grabButton");
        Grab(L("YOUR_AWARD"));
        Assert.Equal(tickets + 3, account.tickets.value);
        // After the grab the grab section hides and the message asks for 3 friends.
        Assert.False(promo.m_grabRoot.activeSelf); // the next award wants 3 friends
        Assert.Equal(L("VKPROMO_QUEST", "num", 3), promo.m_questMessage.text);
        Click(promo, "logoutButton");
        // Logging out shows the not-logged-in section again.
        Assert.True(promo.m_notLoggedInRoot.activeSelf);
        game.ToMainMenu();
    }

    [Fact]
    public void RestorePurchases_GrantsTheKnivesTheStoreHolds()
    {
        var store = Locator.Resolve<IStore>();
        var settings = Open<SettingsView>(game.ToMainMenu(), "settingsButton");
        // a knife bought before (on another install): the store holds it, the account does not
        UnityStore.ApproveNextPurchase("knife05");
        // The knife is bought through the store directly, not through the UI, so the store holds
        // the purchase.
        store.BuyProduct("knife05");
        UnityPlayer.RunFrames(2);
        // Unless knife05 is the active knife, it is taken out of the account's knives, so restore
        // has something to add back.
        if (account.activeKnife.value != "knife05")
            account.knives.value = account.knives.value.Where(k => k != "knife05").ToArray();
        Click(settings, "restoreButton");
        var alert = WaitFor<AlertBoxView>();
        // The alert's message is passed as the failure text, so a different alert shows what it
        // said.
        Assert.True(alert.m_title.text == L("RESTOREPURCHASES_TITLE"), alert.m_message.text);
        Assert.True(account.HasKnife("knife05"));
        Assert.True(account.hasPurchases.value);
        Answer(alert, "positioveButton");
        game.ToMainMenu();
    }

    // the days strip: what each day shows against the current day
    [Theory]
    [InlineData(1, 1, WeekBonusItemState.Today)]
    [InlineData(2, 1, WeekBonusItemState.Tomorrow)]
    [InlineData(3, 1, WeekBonusItemState.Later)]
    [InlineData(1, 3, WeekBonusItemState.Earlier)]
    public void WeekBonusDayState(int day, int current, WeekBonusItemState state)
    {
        // Each case compares a day with the current day: equal is Today, one after is Tomorrow,
        // further after is Later, and before is Earlier.
        Assert.Equal(state, Assets.game.scenes.dailyBonus.WeekBonusItemStateUtils.GetWeekBonusItemState(day, current));
    }
}
