using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game in its own data folder, started at its Splash scene as the host starts it, with
/// what it logs kept in Log.
/// </summary>
public sealed class TestGame : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();

    public TestGame()
    {
        Host.Start(DataPath);
        EngineHost.Log = Log.Add;
    }

    /// <summary>
    /// Steps until the map's level has started.
    /// </summary>
    public TestGame Play()
    {
        for (var i = 0; i < 100 && (GameManager.share == null || !GameManager.share.IsStart); i++)
        {
            EngineHost.Run(0.1f);
        }

        Assert.True(GameManager.share.IsStart);
        return this;
    }

    public void Run(float seconds) => EngineHost.Run(seconds);

    public void Do(params string[] commands)
    {
        foreach (var c in commands)
        {
            Host.Execute(c);
        }
    }

    public static string Text(string name) => Object.FindObjectsOfType<Text>().First(t => t.name == name).text;

    public static TurretPlate Plate(string name) => GameObject.Find(name).GetComponent<TurretPlate>();

    public static GameObject Active(string name) => GameObject.Find(name);

    /// <summary>
    /// Places a turret of the type and level on the plate, as a restored board would.
    /// </summary>
    public static Turret Place(string plate, TurretType type = TurretType.Type_1, int lv = 1)
    {
        GameManager.share.CreateTurretOnPlate(Plate(plate), type, lv);
        return Plate(plate).Target;
    }

    public void Dispose()
    {
        EngineHost.Log = Console.WriteLine;
        EngineHost.Reset(DataPath);
        Directory.Delete(DataPath, true);
    }
}
