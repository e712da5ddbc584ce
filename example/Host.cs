// The host's typed commands (see README): wait, tap, drag, show, pause, resume, quit.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// A fresh engine with the game's scenes, the Splash scene loaded; dataPath null takes the
    /// default data folder.
    /// </summary>
    public static void Start(string dataPath = null)
    {
        EngineHost.Reset(dataPath);
        GameSetup.Register();
        EngineHost.LoadScene("Splash");
    }

    /// <summary>
    /// Runs one command; false once the game has quit.
    /// </summary>
    public static bool Execute(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }

        switch (words[0])
        {
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                EngineHost.Run(seconds);
                break;
            case "tap" when words.Length == 2:
                Tap(words[1]);
                break;
            case "tap" when words.Length == 3 && int.TryParse(words[2], out var nth):
                Tap(words[1], nth);
                break;
            case "drag" when words.Length == 3:
                Drag(words[1], words[2]);
                break;
            case "show":
                Show();
                break;
            case "pause":
            case "resume":
                EngineHost.SendToAll("OnApplicationPause", words[0] == "pause");
                EngineHost.Step();
                break;
            case "quit":
                EngineHost.SendToAll("OnApplicationQuit");
                return false;
            default:
                EngineHost.Log("unknown command: " + line);
                break;
        }

        return true;
    }

    /// <summary>
    /// Taps the nth (from 1) active button named NAME, in the order that the screen lists them.
    /// </summary>
    public static void Tap(string name, int nth = 1)
    {
        var button = Object.FindObjectsOfType<Button>().Where(b => b.name == name).ElementAtOrDefault(nth - 1);
        if (button == null)
        {
            EngineHost.Log("no active button named " + name);
            return;
        }

        if (!button.interactable)
        {
            EngineHost.Log(name + " is not interactable");
            return;
        }

        button.onClick.Invoke();
        EngineHost.Step();
    }

    /// <summary>
    /// Drags the turret on plate FROM onto TO through the turret's own mouse handling.
    /// </summary>
    public static void Drag(string from, string to)
    {
        var fromPlate = GameObject.Find(from)?.GetComponent<TurretPlate>();
        var target = GameObject.Find(to);
        if (fromPlate == null || fromPlate.Target == null || target == null)
        {
            EngineHost.Log(fromPlate == null || target == null ? "no plate named " + (fromPlate == null ? from : to) : "no turret on " + from);
            return;
        }

        var turret = fromPlate.Target.gameObject;
        EngineHost.MousePosition = Camera.main.WorldToScreenPoint(fromPlate.transform.position);
        turret.SendMessage("OnMouseDown");
        EngineHost.Step();
        EngineHost.MousePosition = Camera.main.WorldToScreenPoint(target.transform.position);
        turret.SendMessage("OnMouseDrag");
        EngineHost.Step();
        turret.SendMessage("OnMouseUp");
        EngineHost.Step();
    }

    /// <summary>
    /// Prints the active scene's name, each active Text, then the board: locked places, slots showing their arrow, turrets.
    /// </summary>
    public static void Show()
    {
        EngineHost.Log("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (var text in Object.FindObjectsOfType<Text>())
        {
            EngineHost.Log(text.name + ": " + text.text);
        }

        if (GameManager.share == null)
        {
            return;
        }

        var board = GameManager.share.GetAllTowerPlates()
            .Select(p => p.name + (p.IsLocked ? "[locked]" : "") + (p is TurretSlot s && s.arrow.activeSelf ? "[arrow]" : "") + "=" + (p.Target ? p.Target.Type + " Lv." + p.Target.Lv : "-"));
        EngineHost.Log("board: " + string.Join(" ", board));
    }
}
