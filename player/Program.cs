// The start: does the Unity player's part — builds the boot scene the game expects (a Canvas for UIViews.root, an
// EventSystem, the GameLoop object) and runs the stand-in's frame loop until Application.Quit(). Lines typed on the
// console stand in for the touchscreen: "click <button name>", "press x y", "move x y", "release", "back", "quit".
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Assets.game.app;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    private static readonly ConcurrentQueue<string> s_commands = new ConcurrentQueue<string>();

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
            string command;
            while (s_commands.TryDequeue(out command))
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
            case "back": Input.SimulateKey(KeyCode.Escape); break;
            case "quit": Application.Quit(); break;
            case "buttons":
                foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.gameObject.activeInHierarchy))
                    Debug.Log("button: " + b.name);
                break;
        }
    }
}
