using System;
using System.Linq;
using Assets.game;
using Assets.game.commands;
using Assets.game.interactors;
using Assets.game.logic;
using Assets.game.logic.ads;
using Assets.game.logic.adsTimeBonus;
using Assets.game.logic.weekBonus;
using Assets.game.model.ads;
using Assets.game.model.shared.award;
using Assets.game.model.weekBonus;
using Assets.Project.Script.AvatarsCache;
using CodeWriter.Config;
using CodeWriter.Storage;
using CodeWriter.Unity;
using OEPFramework;
using UnityEngine;
using Xunit;
using static BootedGame;

namespace Game.Tests;

// The game's logic rules the menu jobs rest on, over the shipped config files and the booted game's services.
[Collection("game")]
public class LogicRulesTests
{
    private readonly BootedGame game;
    public LogicRulesTests(BootedGame game) { this.game = game; }

    /// <summary>
    /// Reads a shipped config file, by its Defines name, through the booted game's config service.
    /// </summary>
    private static RawNode Config(string name) => Locator.Resolve<IConfig>().GetRawNode(name);

    // the shipped ads.json rules, each action kind: compare (with restart after use), interval (stored), gold fee, disable
    [Fact]
    public void AdsEngineActionsGateTheShippedAds()
    {
        game.ToMainMenu();
        var def = new AdsDef(Config(Defines.Config.Ads));
        var storage = Locator.Resolve<IStorage>();
        // The engine stores the interval action's last use under this key, so the test keeps its
        // own time apart from the game's.
        def.gameInterstitial.actions[1].serializeAs = "tests.gi"; // not the booted game's own "ads.gi"
        // Gold is saved here because the roulette checks below overwrite the shared account's
        // gold, and finally puts it back.
        int sessions = 0, tutorial = 0, losses = 0, gold = account.gold.value;
        var engine = new AdsEngine();
        // The engine reads each variable through its closure on every check, so assigning these
        // locals changes the next answer without registering again.
        engine.RegisterVariable("sessions_count", () => sessions);
        engine.RegisterVariable("tutorial_completed", () => tutorial);
        engine.RegisterVariable("game_losses", () => losses);
        try
        {
            storage.SetString("tests.gi", AtomStorage.Stringify(new[] { DateTime.Now.AddMinutes(-3) })); // last ad 3 min ago
            engine.RegisterActions("startVideo", def.startVideoInterstitial);
            engine.RegisterActions("cache", def.cacheInterstitial);
            engine.RegisterActions("game", def.gameInterstitial);
            engine.RegisterActions("roulette", def.rouletteRewarded);
            engine.RegisterActions("banner", def.banner);
            engine.RegisterActions("free", def.collectionRewarded);

            // With nothing set yet, the banner is refused and the collection's rewarded ad is
            // allowed.
            Assert.False(engine.CheckActions("banner"));
            Assert.True(engine.CheckActions("free"));
            // The cache interstitial waits for tutorial_completed.
            Assert.False(engine.CheckActions("cache"));
            tutorial = 1;
            Assert.True(engine.CheckActions("cache"));
            // The start video needs sessions_count of 3, so 2 is refused and 3 passes.
            sessions = 2;
            Assert.False(engine.CheckActions("startVideo"));
            sessions = 3;
            Assert.True(engine.CheckActions("startVideo"));
            // A name that was never registered throws rather than answering false.
            Assert.Throws<ArgumentOutOfRangeException>(() => engine.CheckActions("game_rewarded"));

            // the interstitial after a game: 3 losses and 2 minutes since the last one
            losses = 2;
            // The stored last ad is 3 minutes old, which is past the 2-minute interval, so only
            // the losses count decides here: 2 fails and 3 passes.
            Assert.False(engine.CheckActions("game"));
            losses = 3;
            Assert.True(engine.CheckActions("game"));
            // Using the actions writes the current time under tests.gi; the 5 s tolerance covers
            // the clock moving between the use and the read.
            engine.UseActions("game");
            Assert.Equal(DateTime.Now, AtomStorage.ParseDateTimeArray(storage.GetString("tests.gi", null))[0], TimeSpan.FromSeconds(5));
            losses = 6; // 3 more losses, but the interval starts again
            Assert.False(engine.CheckActions("game"));
            // A new engine reads the last use back from storage instead of starting without one.
            var reloaded = new AdsEngine();
            reloaded.RegisterVariable("game_losses", () => losses);
            reloaded.RegisterActions("game", def.gameInterstitial);
            Assert.False(reloaded.CheckActions("game")); // the interval survives a restart
            // Moving the stored use 3 minutes back clears the interval again, and 6 losses meet
            // the compare.
            storage.SetString("tests.gi", AtomStorage.Stringify(new[] { DateTime.Now.AddMinutes(-3) }));
            reloaded = new AdsEngine();
            reloaded.RegisterVariable("game_losses", () => losses);
            reloaded.RegisterActions("game", def.gameInterstitial);
            Assert.True(reloaded.CheckActions("game"));
            // the losses count again from each use
            engine.RegisterActions("losses", new AdsItemDef(RawNode.Parse("{}")) { actions = def.gameInterstitial.actions.Take(1).ToArray() });
            engine.UseActions("losses");
            // The use above came at 6 losses, so 8 is 2 since that use and is refused, while 9 is
            // 3 and passes.
            losses = 8;
            Assert.False(engine.CheckActions("losses"));
            losses = 9;
            Assert.True(engine.CheckActions("losses"));

            // the roulette ad covers the rest of the fee when the player holds more than half of it
            int fee = account.spinGoldFee.value;
            foreach (var (held, offered) in new[] { (fee, false), (fee * 3 / 4, true), (fee / 2, false), (0, false) })
            {
                account.gold.value = held;
                Assert.Equal(offered, engine.CheckActions("roulette"));
            }
        }
        finally
        {
            // The account is shared with the other tests in the collection, so its gold is always
            // restored.
            account.gold.value = gold;
        }
    }

    // a set's award is granted the first time it is revealed, never again
    [Fact]
    public void RevealingAKnifeSetGrantsItsAwardOnce()
    {
        game.ToMainMenu();
        var sets = Locator.Resolve<KnifeSetsInteractor>();
        // This needs a save in which set02 is still hidden; the test leaves it revealed.
        Assert.False(sets.IsGrabbed("set02").value, "set02 is revealed already");
        int tickets = account.tickets.value;
        // The second pass repeats the reveal: tickets stay at +5 and set02 stays listed once.
        for (int i = 0; i < 2; i++)
        {
            Locator.Resolve<IAppContext>().ExecuteCommand(new RevealKnifeSetCommand("set02"));
            UnityPlayer.RunFrames(2);
            Assert.Equal(tickets + 5, account.tickets.value);
            Assert.Equal(1, account.grabbedKnifeSets.value.Count(s => s == "set02"));
            Assert.True(sets.IsGrabbed("set02").value);
        }
    }

    // day 0 waits for the menu; day 1 comes interval_first after, each next a day after the last; after day 7 nothing
    [Fact]
    public void WeekBonusRunsItsSevenDaysInOrder()
    {
        var storage = Locator.Resolve<IStorage>(Defines.ServiceNames.LocalStorage);
        // The WeekBonus below writes these two local keys, so they are saved here and restored in
        // finally.
        int day = storage.GetInt("dailyBonusCurrentDay", 0);
        string next = storage.GetString("dailyBonusNextBonusTime", null);
        try
        {
            var bonus = new WeekBonus(new WeekBonusDef(Config(Defines.Config.WeekBonus)));
            bonus.currentDay.value = 0;
            Assert.Null(bonus.timeToNextBonus.value);
            Assert.False(bonus.canGetNextBonus.value);
            // The awards in day order: odd days give gold, even days give tickets, and day 7 gives
            // a knife.
            var awards = new[] { AwardDef.NewGoldAward(50), AwardDef.NewTicketAward(1), AwardDef.NewGoldAward(100),
                AwardDef.NewTicketAward(2), AwardDef.NewGoldAward(200), AwardDef.NewTicketAward(3), AwardDef.NewKnifeAward("knife02") };
            Assert.Equal(7, bonus.daysCount);
            for (int d = 1; d <= 7; d++)
            {
                bonus.ActivateNextBonus();
                Assert.Equal(d, bonus.currentDay.value);
                // Day 1 waits 60 s (interval_first), and each later day waits 86400 s, a day; the
                // tolerance is 2 s.
                Assert.Equal(d == 1 ? 60 : 86400, bonus.timeToNextBonus.value.Value.TotalSeconds, 2.0);
                Assert.False(bonus.canGetNextBonus.value);
                Assert.Equal(awards[d - 1], bonus.GetAwardByDay(d));
                Assert.Equal(d == 7 ? "knife" : d % 2 == 1 ? "gold" : "ticket", bonus.GetTypeByDay(d));
            }
            // An eighth activation, past day 7, leaves no timer at all.
            bonus.ActivateNextBonus();
            Assert.Null(bonus.timeToNextBonus.value);
            Assert.False(bonus.canGetNextBonus.value);
            // Days are numbered 1 to 7, so both 0 and 8 fall outside the awards.
            Assert.Throws<IndexOutOfRangeException>(() => bonus.GetAwardByDay(8));
            Assert.Throws<IndexOutOfRangeException>(() => bonus.GetAwardByDay(0));
        }
        finally
        {
            storage.SetInt("dailyBonusCurrentDay", day);
            if (next != null) storage.SetString("dailyBonusNextBonusTime", next);
        }
    }

    // storage atoms over an unset or null value: a nullable number set to null reads back null (also after a restart);
    // an array atom read while its key is unset (null) saves the next value
    [Fact]
    public void StorageAtomsSaveOverNullValues()
    {
        var storage = Locator.Resolve<IStorage>();
        // The default 5 applies only to an unset key; an explicit null reads back null.
        var number = storage.NullableUIntValue("tests.nu", 5);
        number.value = null;
        Assert.Null(number.value);
        // A new atom over the same key stands for a restart.
        Assert.Null(storage.NullableUIntValue("tests.nu", 5).value);

        var names = storage.StringArrayValue("tests.sa");
        Assert.Null(names.value);
        names.value = new[] { "knife01", "knife02" };
        Assert.Equal(new[] { "knife01", "knife02" }, storage.StringArrayValue("tests.sa").value);

        var times = storage.DateTimeArrayValue("tests.da");
        Assert.Null(times.value);
        var now = DateTime.Now;
        times.value = new[] { now };
        // DateTime equality compares ticks, so the stored form has to keep full precision.
        Assert.Equal(new[] { now }, storage.DateTimeArrayValue("tests.da").value);
    }

    // the avatars cache downloads a picture once and tells each listener once
    [Fact]
    public void AvatarsCacheLoadsAPictureOnceForEachListener()
    {
        string url = Locator.Resolve<Assets.game.scenes.AppSettings>().serverVersionUrl;
        int first = 0, second = 0;
        AvatarsCacheManager.Load(url, sprite => { Assert.NotNull(sprite); first++; }, out LoadTextureTask task);
        // A second listener on the same url; its task is not needed.
        AvatarsCacheManager.Load(url, sprite => second++, out _);
        // The sleep gives the download time between frames, with a 10 s limit.
        Assert.True(UnityPlayer.RunUntil(() => { System.Threading.Thread.Sleep(10); return task.IsTextureLoaded; }, 10f));
        // These extra frames would let a second callback to either listener show up.
        UnityPlayer.RunFrames(10);
        Assert.Equal((1, 1), (first, second));
    }

    // once the first (gift) bonus is taken, each next one waits the default interval, an hour
    [Fact]
    public void AdsTimeBonusWaitsAnHourAfterEachTake()
    {
        game.ToMainMenu();
        var bonus = Locator.Resolve<AdsTimeBonus>();
        AwardDef award = null;
        // Take is asked before the grant, and it answers once GrantFirst supplies the gift.
        bonus.Take().Then(a => { award = a; });
        bonus.GrantFirst(); // only the first may be given early
        UnityPlayer.RunFrames(2);
        Assert.NotNull(award);
        Assert.False(bonus.hasBonus.value);
        // The tolerance of 0.05 minutes is 3 seconds.
        Assert.Equal(60, bonus.timeLeft.value.TotalMinutes, 0.05);
        // No frames run before the check, so this Take answers at once with the next award: 30% of
        // the spin fee, at least 20. A fee of 50 gives 20; a fee of 200 gives 60.
        bonus.Take().Then(a => { award = a; });
        Assert.Equal(AwardDef.NewGoldAward(Math.Max(20, (int)(account.spinGoldFee.value * 0.3f))), award);
    }
}
