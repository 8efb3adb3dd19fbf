// The start: does the Unity player's part — builds the boot scene the game expects (a Canvas for UIViews.root, an
// EventSystem, the GameLoop object) and runs the stand-in's frame loop until Application.Quit(). Lines typed on the
// console stand in for the touchscreen: "click <button name>", "press x y", "move x y", "release",
// "swipe dy seconds" (up from the screen's lower part, timed in frames), "back", "quit"; "buttons" and "texts" list
// the active buttons and texts on screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.game.app;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    private static readonly ConcurrentQueue<string> s_commands = new ConcurrentQueue<string>();
    private static readonly List<(int frame, Action action)> s_later = new List<(int, Action)>();
    private static int s_frame;

    public static void BuildBootScene()
    {
        new GameObject("Canvas").AddComponent<Canvas>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("GameLoop").AddComponent<GameLoop>();
    }

    public static int Main(string[] args)
    {
        BuildBootScene();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                s_commands.Enqueue(line.Trim());
            }
        }) { IsBackground = true }.Start();
        UnityPlayer.onFrame += () =>
        {
            s_frame++;
            foreach (var later in s_later.Where(l => l.frame <= s_frame).ToList())
            {
                s_later.Remove(later);
                later.action();
            }
            string command;
            while (s_later.Count == 0 && s_commands.TryDequeue(out command))
            {
                Execute(command);
            }
        };
        UnityPlayer.Run();
        return 0;
    }

    private static void Execute(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "click":
                string name = string.Join(" ", words.Skip(1));
                Button button = UnityEngine.Object.FindObjectsOfType<Button>()
                    .FirstOrDefault(b => b.gameObject.activeInHierarchy && b.interactable && b.name == name);
                if (button != null) button.onClick.Invoke();
                else Debug.Log("no active button named " + name);
                break;
            case "press": Input.SimulatePress(new Vector3(float.Parse(words[1]), float.Parse(words[2]))); break;
            case "move": Input.SimulateMove(new Vector3(float.Parse(words[1]), float.Parse(words[2]))); break;
            case "release": Input.SimulateRelease(); break;
            case "swipe":
                float dy = float.Parse(words[1]);
                int frames = Mathf.RoundToInt(float.Parse(words[2]) / UnityPlayer.frameTime);
                Input.SimulatePress(new Vector3(540, 400));
                s_later.Add((s_frame + frames, () => Input.SimulateMove(new Vector3(540, 400 + dy))));
                s_later.Add((s_frame + frames + 1, () => Input.SimulateRelease()));
                break;
            case "back": Input.SimulateKey(KeyCode.Escape); break;
            case "quit": Application.Quit(); break;
            case "buttons":
                foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy))
                    Debug.Log("button: " + b.name);
                break;
            case "texts":
                foreach (TMPro.TMP_Text t in UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>().Where(t => t.gameObject.activeInHierarchy))
                    Debug.Log("text: " + t.name + " = " + t.text);
                break;
        }
    }
}
