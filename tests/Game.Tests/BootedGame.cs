// Test host: boots the game the way player/ does (its boot scene, the stand-in frame loop) against the stand-in
// game server, once per test run (the engine stand-in can't reboot), and drives it as a player would.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using Assets.game;
using Assets.game.app;
using Assets.game.commands;
using Assets.game.logic.account;
using Assets.game.model.shared.award;
using Assets.game.scenes.game.singlePlayer.single;
using Assets.game.scenes.main;
using Assets.game.views;
using Assets.game.views.alertBox;
using CodeWriter.Localization;
using CodeWriter.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[CollectionDefinition("game")]
public sealed class GameCollection : ICollectionFixture<BootedGame> { }

public sealed class BootedGame : IDisposable
{
    /// <summary>
    /// One data folder for the whole run; each Player copies a device's data from it.
    /// </summary>
    public static readonly string dataPath = Directory.CreateTempSubdirectory("toonknife-tests").FullName;
    // every log line of the game (the router logs "[Router] <SceneName>")
    public static readonly List<string> log = new List<string>();
    // the views the boot showed, in the order they first showed (the preloader, then the first scene's views)
    public readonly List<string> bootShown = new List<string>();
    private readonly Process m_server;

    public BootedGame()
    {
        // This is set before the boot so the game's persistent data goes to this folder.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        // The handler is subscribed before the boot so no boot line is missed. Readers take the
        // same lock.
        Application.logMessageReceived += (message, stack, type) => { lock (log) log.Add(message); };
        // This is null when a server already listens on 5080, and Dispose then kills nothing.
        m_server = StartServer();
        // Adds each visible view's type name the first time it shows: Distinct handles repeats
        // within a frame, Contains handles them across frames.
        Action record = () => bootShown.AddRange(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<IView>()
            .Where(IsVisible).Select(v => v.GetType().Name).Where(n => !bootShown.Contains(n)).Distinct().ToList());
        UnityPlayer.onFrame += record;
        Program.BuildBootScene();
        // Recorded once before any frame, so the preloader built by the boot scene comes first.
        record();
        Assert.True(UnityPlayer.RunUntil(() => Visible<Assets.game.views.preloader.PreloaderView>() == null
            && UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().OfType<IView>().Any(IsVisible), 60f), "the game did not boot");
        // Two more frames let the first scene's views be recorded. Recording then stops, so
        // bootShown holds the boot's views only.
        UnityPlayer.RunFrames(2);
        UnityPlayer.onFrame -= record;
    }

    internal static AppRouter router => (AppRouter)Locator.Resolve<IAppRouter>();
    public static IAccount account => Locator.Resolve<IAccount>();
    public static string L(string key, params object[] args) => key.Localize(args);

    // an award as the game grants it
    public static void Give(AwardDef award)
    {
        Locator.Resolve<IAppContext>().ExecuteCommand(new GrantAwardCommand(award));
        UnityPlayer.RunFrames(2);
    }

    // the alert with this title, once shown
    public static AlertBoxView Alert(string titleKey)
    {
        Assert.True(UnityPlayer.RunUntil(() => Visible<AlertBoxView>()?.m_title.text == L(titleKey), 10f), titleKey + " alert did not show");
        return Visible<AlertBoxView>();
    }

    public static Process StartServer(int port = 5080, string args = "")
    {
        // When something already listens on the port, nothing is started and null is returned.
        try { new TcpClient("127.0.0.1", port).Dispose(); return null; } catch (SocketException) { }
        var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(System.AppContext.BaseDirectory, "GameServer.dll")}\" {port} {args}")
            { RedirectStandardOutput = true, RedirectStandardError = true });
        // Waits up to 100 × 100 ms = 10 s for the port to accept, and returns the process even if
        // it never does.
        for (int i = 0; i < 100; i++)
        {
            try { new TcpClient("127.0.0.1", port).Dispose(); break; } catch (SocketException) { System.Threading.Thread.Sleep(100); }
        }
        return server;
    }

    /// <summary>
    /// b as a bool is UnityEngine.Object's check, which Unity makes false for a destroyed object.
    /// </summary>
    public static bool IsVisible(IView view) => view is MonoBehaviour b && b && b.gameObject.activeInHierarchy;

    public static T Visible<T>() where T : MonoBehaviour =>
        UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(v => v.gameObject.activeInHierarchy);

    public static T WaitFor<T>(float seconds = 10f) where T : MonoBehaviour
    {
        Assert.True(UnityPlayer.RunUntil(() => Visible<T>() != null, seconds), typeof(T).Name + " did not show");
        return Visible<T>();
    }

    public static void Click(Component view, string buttonName)
    {
        // This searches inactive children too and checks neither activity nor interactable. The
        // button's handlers are run directly.
        Button button = view.GetComponentsInChildren<Button>(true).FirstOrDefault(b => b.name == buttonName);
        Assert.True(button != null, $"{view.GetType().Name} has no button {buttonName}");
        button.onClick.Invoke();
        UnityPlayer.RunFrames(2);
    }

    public static void Wait(float seconds) => UnityPlayer.RunUntil(() => false, seconds);

    // a swipe on the stand-in touchscreen, one step per frame
    public static void Swipe(Vector3 from, Vector3 to, int steps = 10)
    {
        Input.SimulatePress(from);
        UnityPlayer.RunFrames(2);
        // The loop starts at 1, so the last step lands exactly on to. With 10 steps, each move
        // covers a tenth of the way.
        for (int i = 1; i <= steps; i++)
        {
            Input.SimulateMove(Vector3.Lerp(from, to, (float)i / steps));
            UnityPlayer.RunFrame();
        }
        Input.SimulateRelease();
        UnityPlayer.RunFrames(2);
    }

    // the main menu, from wherever the game is: plays the first-run tutorial through, routes back from other scenes
    public Assets.game.views.mainMenu.MainMenuView ToMainMenu()
    {
        // Lets go of any touch an earlier test left pressed.
        Input.SimulateRelease();
        // At most 400 rounds of 3 frames each. The menu counts only after 10 rounds in a row (30
        // frames) show it, so a menu passed through while routing is not taken.
        for (int settled = 0, i = 0; i < 400; i++)
        {
            UnityPlayer.RunFrames(3);
            IAppScene scene = router.activeScene;
            if (scene is MainMenuScene && Visible<Assets.game.views.mainMenu.MainMenuView>() != null)
            {
                if (++settled == 10) return Visible<Assets.game.views.mainMenu.MainMenuView>();
                continue;
            }
            settled = 0;
            if (scene is TutorialSinglePlayerGameScene)
            {
                // a swipe up of 120 px in 0.2 s turns the knife once in the air; 86 px lands it badly, which ends the
                // game once the tutorial is done (its results lead to the main menu)
                bool done = Locator.Resolve<Assets.game.logic.tutorial.Tutorial>().Get(Defines.Tutorial.Game).completed;
                // The swipe goes up from y 400: to 520 (120 px) while the tutorial runs, and to
                // 486 (86 px) after it.
                Swipe(new Vector3(540, 400), new Vector3(540, done ? 486 : 520));
                Wait(1.5f);
            }
            else if (scene == null)
            {
                router.OpenMainMenu();
            }
            else if (!(scene is MainMenuScene))
            {
                // a player leaves a round once the knife is down and a lost round's outcome is in (1 s after the fall)
                if (scene is SinglePlayerGameScene game && game.localInteractor.knifeState.value >= Assets.game.logic.playground.common.KnifeState.FreeFalling)
                    Wait(1.5f);
                Input.SimulateKey(KeyCode.Escape);
                UnityPlayer.RunFrames(10);
                // The back key left the scene unchanged, so the menu is opened directly.
                if (router.activeScene == scene) router.OpenMainMenu();
            }
        }
        Assert.Fail("the main menu did not show; the active scene is " + router.activeScene);
        return null;
    }

    // player/ started as a child process: a second boot of a device, on a copy of saved data (or none)
    public sealed class Player : IDisposable
    {
        public readonly string dataPath = Directory.CreateTempSubdirectory("toonknife-player").FullName;
        public readonly ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        private Process m_process;

        // freshAccount: the device's Google Play player and server sign-in are forgotten (a new account, no server data)
        public Player(string copyFrom = null, bool freshAccount = true)
        {
            foreach (string file in copyFrom == null ? new string[0] : Directory.GetFiles(copyFrom))
                File.Copy(file, Path.Combine(dataPath, Path.GetFileName(file)));
            string prefs = Path.Combine(dataPath, "PlayerPrefs.json");
            // PlayerPrefs.json is a flat map of strings; every GooglePlay. and Server. key is
            // dropped from it.
            if (freshAccount && File.Exists(prefs))
                File.WriteAllText(prefs, JsonSerializer.Serialize(JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(prefs))
                    .Where(p => !p.Key.StartsWith("GooglePlay.") && !p.Key.StartsWith("Server.")).ToDictionary(p => p.Key, p => p.Value)));
        }

        public Player Start(string binPath = null)
        {
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(binPath ?? System.AppContext.BaseDirectory, "Player.dll")}\"")
                { RedirectStandardOutput = true, RedirectStandardInput = true, RedirectStandardError = true };
            // Each child keeps its data in its own temp folder, apart from the tests' game.
            info.Environment["UNITY_PERSISTENT_DATA_PATH"] = dataPath;
            m_process = Process.Start(info);
            // The handlers are attached before the reads begin. A null line marks the end of a
            // stream.
            m_process.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
            m_process.ErrorDataReceived += (s, e) => { if (e.Data != null) lines.Enqueue(e.Data); };
            m_process.BeginOutputReadLine();
            m_process.BeginErrorReadLine();
            return this;
        }

        // the index of the first output line holding the text, waiting for it up to 60 s; -1 when it never came
        public int Line(string text)
        {
            // Polls every 50 ms. Once the process has exited and more than 1 s has passed, a
            // missing line gives -1 at once.
            for (var watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < 60; System.Threading.Thread.Sleep(50))
            {
                // This takes a snapshot. Lines are only ever added, so indices stay valid across
                // calls.
                int index = lines.ToList().FindIndex(l => l.Contains(text));
                if (index >= 0 || m_process.HasExited && index < 0 && watch.Elapsed.TotalSeconds > 1) return index;
            }
            return -1;
        }

        public void Send(string command) { m_process.StandardInput.WriteLine(command); }

        public bool Quit()
        {
            Send("quit");
            // Returns false when the process has not exited within 15 s.
            return m_process.WaitForExit(15000);
        }

        public bool exited => m_process.WaitForExit(15000);

        public void Dispose() { if (m_process != null && !m_process.HasExited) m_process.Kill(); }
    }

    public void Dispose()
    {
        if (m_server != null && !m_server.HasExited) m_server.Kill();
    }
}
