/*
 * Checks how the game boots and how it behaves at app level, in two ways: in the BootedGame shared
 * by the "game" collection, which xUnit runs one test at a time, and in separate players started
 * either on a data folder or on a temporary copy of the build with one Resources file edited. Most
 * tests first call game.ToMainMenu, so they start from the main menu whatever ran before. Players
 * are judged by the order of their output lines, and the tests write server data straight over
 * HTTP to the API named in AppSettings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Assets.game;
using Assets.game.logic.ads;
using Assets.game.logic.server;
using Assets.game.logic.tutorial;
using Assets.game.scenes.main;
using Assets.game.scenes.settings;
using Assets.game.views.alertBox;
using CodeWriter.Async;
using CodeWriter.Purchasing;
using CodeWriter.Unity;
using SimpleAndroidNotifications;
using UnityEngine;
using Xunit;
using static BootedGame;

// The boot jobs: first run and a returning player (also with no server listening), the update check, sign-in and
// progress sync, the error alert, the back key, pause and quit.
[Collection("game")]
public class BootTests
{
    private readonly BootedGame game;
    public BootTests(BootedGame game) { this.game = game; }

    [Fact]
    public void FirstRunPlaysTheTutorialGameThenTheMainMenuWithTheCurrencyHeader()
    {
        // bootShown lists the boot's views in the order they were shown: the preloader comes
        // first, and a first run goes into the tutorial game instead of the main menu.
        Assert.Equal("PreloaderView", game.bootShown[0]);
        Assert.Contains("GameTutorialView", game.bootShown);
        Assert.DoesNotContain("MainMenuView", game.bootShown);

        game.ToMainMenu();
        // Reaching the menu must leave the Game tutorial marked completed in the resolved Tutorial
        // service.
        Assert.True(Locator.Resolve<Tutorial>().Get(Defines.Tutorial.Game).completed);
        Assert.NotNull(Visible<Assets.game.views.currencies.CurrenciesView>());
        // log is read under a lock on itself, as every read of it in these tests is.
        lock (log) Assert.Contains("[Router] MainMenuScene", log);
    }

    [Fact]
    public void ReturningPlayerSignsInAndSyncsBeforeTheMainMenu()
    {
        // Reaching the menu first makes the data at BootedGame.dataPath that of a player who has
        // already played, and the new player boots on that data.
        game.ToMainMenu();
        using (var player = new Player(BootedGame.dataPath).Start())
        {
            int menu = player.Line("[Router] MainMenuScene");
            Assert.True(menu >= 0, string.Join("\n", player.lines));
            int signIn = player.Line("AuthGooglePlay success");
            // InRange(signIn, 0, menu) needs 0 ≤ signIn ≤ menu, so a missing sign-in line (-1) or
            // one that comes after the menu line fails.
            Assert.InRange(signIn, 0, menu);
            // Neither a tutorial scene nor an alert may show at any point of this boot.
            Assert.Equal(-1, player.lines.ToList().FindIndex(l => l.Contains("[Router] TutorialSinglePlayerGameScene") || l.Contains("[Router] AlertBoxScene")));
            // PlayerPrefs.json is read only after Quit has succeeded.
            Assert.True(player.Quit());
            // the sign-in is remembered: the next boot signs in silently
            Assert.Contains("\"Tutor.socialConnect\":\"i:1\"", File.ReadAllText(Path.Combine(player.dataPath, "PlayerPrefs.json")));
        }
    }

    // a copy of the game's build with one of its Resources files changed
    private static string CopyOfTheBuild(string resource, Func<string, string> change)
    {
        // Copies the test output's .dll and Player.* files into a new temporary folder; Union
        // drops a name matched by both patterns, which File.Copy would otherwise reject as already
        // there.
        string bin = Directory.CreateTempSubdirectory("toonknife-build").FullName;
        foreach (string file in Directory.GetFiles(System.AppContext.BaseDirectory, "*.dll").Union(Directory.GetFiles(System.AppContext.BaseDirectory, "Player.*")))
            File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
        foreach (string file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Resources"), "*", SearchOption.AllDirectories))
        {
            // Each Resources file keeps its path relative to the output folder, for example
            // Resources/system/AppSettings.asset, and its folder is created first because
            // File.Copy creates none.
            string target = Path.Combine(bin, Path.GetRelativePath(System.AppContext.BaseDirectory, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        // Only the named resource is rewritten, with the text that change returns; the folder is
        // returned for Player.Start and stays on disk.
        string changed = Path.Combine(bin, "Resources", resource);
        File.WriteAllText(changed, change(File.ReadAllText(changed)));
        return bin;
    }

    // a loopback port that nothing listens on
    private static int FreePort()
    {
        // Port 0 lets the system pick a free loopback port; the listener is stopped at once, so
        // nothing listens there when the port is used.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public void ReturningPlayerReachesTheMainMenuWithNoServerListening()
    {
        game.ToMainMenu();
        // the build's server settings name a port of this machine that nothing listens on
        int port = FreePort();
        // Every ":5080/" in the settings asset becomes the free port, e.g. ":5080/" turns into
        // ":50321/" for port 50321, so the copied build's server calls get no connection.
        string bin = CopyOfTheBuild(Path.Combine("system", "AppSettings.asset"), text => text.Replace(":5080/", ":" + port + "/"));
        using (var player = new Player(BootedGame.dataPath).Start(bin))
        {
            int menu = player.Line("[Router] MainMenuScene");
            Assert.True(menu >= 0, string.Join("\n", player.lines));
            // The failed sign-in must be logged with its timeout message before the menu line, and
            // no alert may show.
            Assert.InRange(player.Line("AuthGooglePlay failed: timeout exceed"), 0, menu);
            Assert.Equal(-1, player.lines.ToList().FindIndex(l => l.Contains("[Router] AlertBoxScene")));
        }
    }

    [Fact]
    public void UpdateAlertShowsOnlyWhenTheServerBuildIsNewer()
    {
        // the booted game (build 1, the server's build 1): no alert before the first scene
        lock (log) Assert.Equal("[Router] TutorialSinglePlayerGameScene", log.First(l => l.StartsWith("[Router]")));

        // a player of build 0: the server's build is newer; "no" goes on to the game, "ok" opens the store and quits
        string bin = CopyOfTheBuild("UnityCloudBuildManifest.json", text => "{ \"buildNumber\": 0, \"cloudBuildTargetName\": \"ToonKnife\" }");
        // The manifest is replaced whole, so this copy reports build number 0; these players are
        // given no data folder, unlike the other tests' players.
        using (var player = new Player().Start(bin))
        {
            // The first [Router] line must be the alert's own, so the alert shows before any other
            // scene.
            Assert.Equal(player.Line("[Router]"), player.Line("[Router] AlertBoxScene"));
            player.Send("click negativeButton");
            Assert.True(player.Line("[Router] TutorialSinglePlayerGameScene") >= 0);
        }
        using (var player = new Player().Start(bin))
        {
            Assert.True(player.Line("[Router] AlertBoxScene") >= 0);
            // After positioveButton the player must have exited and never reached the tutorial
            // scene.
            player.Send("click positioveButton");
            Assert.True(player.exited);
            Assert.Equal(-1, player.Line("[Router] TutorialSinglePlayerGameScene"));
        }
    }

    [Fact]
    public void RestoreProgressAlertDownloadsOrUploadsWhenTheServerHoldsOtherData()
    {
        game.ToMainMenu();
        // a device signs in once (no data on the server yet: no alert)
        var device = new Player(BootedGame.dataPath).Start();
        using (device)
        {
            // With no data on the server yet, the first sign-in reaches the menu with no alert;
            // Quit comes before this device's PlayerPrefs.json is read below.
            Assert.True(device.Line("[Router] MainMenuScene") >= 0);
            Assert.Equal(-1, device.lines.ToList().FindIndex(l => l.Contains("[Router] AlertBoxScene")));
            Assert.True(device.Quit());
        }
        // another device of the same player saves other progress on the server
        var prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(device.dataPath, "PlayerPrefs.json")));
        // The test talks to the same server API the game uses, read from the resolved AppSettings.
        string api = Locator.Resolve<Assets.game.scenes.AppSettings>().serverApiUrl;
        using (var http = new HttpClient())
        {
            // post sends body as JSON to api + method and parses the reply; given a session it
            // also sends the X-User-Id and X-Session headers, and it blocks on Send and Result.
            Func<string, JsonObject, string, JsonNode> post = (method, body, session) =>
            {
                var request = new HttpRequestMessage(HttpMethod.Post, api + method) { Content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json") };
                // Prefs values carry a two-character type prefix, as in the "i:1" checked above,
                // so Substring(2) turns "i:1" into "1".
                if (session != null) { request.Headers.Add("X-User-Id", prefs["Server.userId"].Substring(2)); request.Headers.Add("X-Session", session); }
                return JsonNode.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
            };
            // Signs in as the same local player with a "local-" token and keeps the session from
            // the reply for the upload.
            var auth = post("authGooglePlay", new JsonObject { ["token"] = "local-" + prefs["GooglePlay.localPlayer"].Substring(2) }, null);
            // Progress that differs from the device's, marked by the hash other-device, so that a
            // later download can be told apart in the log.
            post("setUserData", new JsonObject { ["best"] = 42, ["gold"] = 777, ["tickets"] = 5, ["data"] = "{}", ["hash"] = "other-device" }, (string)auth["session"]);
        }

        // Each answer gets a new player on the device's data: the positive button must download
        // the server's copy (hash other-device), the negative one must upload the local data, and
        // either way the menu shows only after the answer.
        foreach (string answer in new[] { "positioveButton", "negativeButton" })
            using (var player = new Player(device.dataPath, freshAccount: false).Start())
            {
                Assert.True(player.Line("[Router] AlertBoxScene") >= 0, string.Join("\n", player.lines));
                Assert.DoesNotContain(player.lines, l => l.Contains("[Router] MainMenuScene"));
                player.Send("click " + answer);
                Assert.True(player.Line(answer == "positioveButton" ? "DownloadUserData success: hash=other-device" : "UploadUserData success") >= 0,
                    string.Join("\n", player.lines));
                Assert.True(player.Line("[Router] MainMenuScene") >= 0);
            }
    }

    // an upload the server never answered leaves the data unsynced: the next upload sends it, and the server's copy
    // is not taken for another device's progress
    [Fact]
    public void UploadThatFailedIsSentAgainByTheNextOne()
    {
        game.ToMainMenu();
        int port = FreePort();
        var process = StartServer(port);
        // The booted game's Server.userId is kept so that the sign-in done here can be undone in
        // finally.
        int userId = PlayerPrefs.GetInt("Server.userId", -1);
        // The test's own OfflineServer, pointed at the server started on the free port.
        var server = new OfflineServer($"http://127.0.0.1:{port}/api/", Locator.Resolve<Assets.game.scenes.AppSettings>().serverCryptKey, 5);
        // frames at the pace of a device's, so that the server answers before the game's timeout (5 s)
        Func<Future, bool> run = future =>
        {
            bool done = false;
            future.Then(() => { done = true; });
            return UnityPlayer.RunUntil(() => { System.Threading.Thread.Sleep(10); return done; }, 10f);
        };
        // Counts the log lines that an upload writes, to see whether an upload was sent.
        Func<int> uploads = () => { lock (log) return log.Count(l => l.Contains("UploadUserData: hash=")); };
        try
        {
            Assert.True(run(server.AuthGooglePlay("local-upload-tests")));
            Assert.True(run(server.UploadUserData()));
            // Killing the server makes the next upload go unanswered.
            process.Kill();
            process.WaitForExit();
            // Changes a storage value so that the data differs from what was last uploaded.
            Locator.Resolve<CodeWriter.Storage.IStorage>().SetString("tests.upload", "unsent");
            Assert.True(run(server.UploadUserData())); // unanswered: its timeout ends it
            // A failed upload must not be taken for the server holding another device's data.
            Assert.False(server.isUserDataChangedOnServer);
            int sent = uploads();
            // No frames run between this call and the count, so the upload's log line must be
            // written within UploadUserData itself.
            server.UploadUserData();
            Assert.Equal(sent + 1, uploads());
        }
        finally
        {
            // Logs out, puts back the booted game's user id and kills the server if it still runs,
            // whether or not an assert failed.
            server.Logout();
            PlayerPrefs.SetInt("Server.userId", userId);
            if (!process.HasExited) process.Kill();
        }
    }

    [Theory]
    [InlineData("error", "ERROR_TITLE")]
    [InlineData("store", "PURCHASEFAILED_TITLE")]
    [InlineData("ads", "NO_ADS_AVAILABLE_TITLE")]
    [InlineData("cancelled", null)]
    public void AnExceptionNothingHandlesShowsItsAlert(string kind, string titleKey)
    {
        game.ToMainMenu();
        // One exception per case: an unhandled error, a store failure, no ads, and a cancellation,
        // which must show no alert.
        Exception error = kind == "store" ? new StoreException(StoreError.PurchaseFailled, "failed")
            : kind == "ads" ? new AdsNotAvailableException("video", true)
            : kind == "cancelled" ? new OperationCanceledException() : (Exception)new InvalidOperationException("boom");
        // The exception is thrown inside Future.Run with nothing to handle it; the 30 frames that
        // follow give the alert time to show.
        Future.Run(new Action(() => { throw error; }));
        UnityPlayer.RunFrames(30);
        AlertBoxView alert = Visible<AlertBoxView>();
        if (titleKey == null)
        {
            Assert.Null(alert);
            return;
        }
        Assert.NotNull(alert);
        // L gives the localized text of a key; the error alert's message must also carry the
        // exception's "boom".
        Assert.Equal(L(titleKey), alert.m_title.text);
        if (kind == "error") Assert.Contains("boom", alert.m_message.text);
        if (kind == "ads") Assert.Equal(L("NO_ADS_AVAILABLE_FAST_DESC"), alert.m_message.text);
        // the back key closes the alert
        Input.SimulateKey(KeyCode.Escape);
        UnityPlayer.RunFrames(30);
        // After 30 more frames the alert must be gone and the router still on the main menu.
        Assert.Null(Visible<AlertBoxView>());
        Assert.IsType<MainMenuScene>(router.activeScene);
    }

    [Fact]
    public void BackKeyRoutesBackFromAPushedScene()
    {
        // Clicks settingsButton in the view that ToMainMenu returns; RunUntil allows 5 simulated
        // seconds for the router to reach SettingsScene.
        Click(game.ToMainMenu(), "settingsButton");
        Assert.True(UnityPlayer.RunUntil(() => router.activeScene is SettingsScene, 5f));
        // The back key must lead to MainMenuScene, and its view must show again.
        Input.SimulateKey(KeyCode.Escape);
        Assert.True(UnityPlayer.RunUntil(() => router.activeScene is MainMenuScene, 5f));
        Assert.NotNull(WaitFor<Assets.game.views.mainMenu.MainMenuView>());
    }

    [Fact]
    public void PausingAndQuittingRegisterTheBonusNotificationsAndSaveStorage()
    {
        game.ToMainMenu();
        // The progress file sits at AppSettings.progressPath under the data folder; it is deleted
        // before each leave so that its saving can be seen.
        string storage = Path.Combine(BootedGame.dataPath, Locator.Resolve<Assets.game.scenes.AppSettings>().progressPath);
        // scheduled is the stub NotificationManager's table of notifications by id.
        var scheduled = NotificationManager.Instance.scheduled;
        // Leaving is tried both by pausing and by invoking Engine.applicationQuit, and each must
        // save storage and register the ads and week bonus notifications.
        foreach (Action leave in new Action[] { () => UnityPlayer.SetPaused(true), () => Engine.applicationQuit.Invoke() })
        {
            File.Delete(storage);
            leave();
            Assert.True(File.Exists(storage));
            Assert.Equal(L("NOTIFICATION_BONUS"), scheduled[Defines.Notification.AdsBonusId].Message);
            Assert.True(scheduled.ContainsKey(Defines.Notification.WeekBonusId));
            // Resuming must cancel both notifications, which also empties the table for the second
            // pass.
            UnityPlayer.SetPaused(false);
            Assert.False(scheduled.ContainsKey(Defines.Notification.AdsBonusId) || scheduled.ContainsKey(Defines.Notification.WeekBonusId));
        }
    }
}
