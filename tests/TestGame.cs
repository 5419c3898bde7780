using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host as a player would, in a fresh persistent-data folder, with the
/// game's static state from any earlier test dropped first.
/// </summary>
public class TestGame : IDisposable
{
    public readonly Host Host;
    public readonly string DataPath;

    public TestGame(string dataPath = null)
    {
        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", DataPath);
        Engine.Reset();
        foreach (var (type, field) in new[]
        {
            (typeof(GameModelProvider), "gameModel"), (typeof(GlobalState), "instance"),
            (typeof(SaveLoadController), "saveCollection"), (typeof(GameEventController), "_instance"),
        })
        {
            type.GetField(field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, null);
        }
        // The effect queue's lists are static and outlive its scene.
        foreach (var list in new[] { "effectList", "afterEffectList" })
        {
            var queued = typeof(EffectQueue).GetField(list, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            queued.GetType().GetMethod("Clear").Invoke(queued, null);
        }
        typeof(EffectQueue).GetField("QueueFinished").SetValue(null, null);
        // A dialog left open when an earlier test ended would still count as shown.
        typeof(EventDialogController).GetProperty("isDialogShown").SetValue(null, false);
        typeof(DialogCoroutine).GetProperty("isDialogShown").SetValue(null, false);
        // The models of earlier games unregister themselves in their finalizers: let that happen now.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        Host = new Host();
        Run("wait 2");
    }

    public string Run(string command)
    {
        return Host.Execute(command);
    }

    public string Screen
    {
        get { return Engine.DescribeScreen(); }
    }

    /// <summary>
    /// From the main menu into a new game with the default bonuses.
    /// </summary>
    public void StartNewGame(string name = "Ann")
    {
        Run("click GUICanvas/Content/NewGame");
        Run("type GUICanvas/StartBonus/BonusCanvas/Username " + name);
        Run("click GUICanvas/StartBonus/BonusCanvas/Play");
        Run("wait 6");
    }

    /// <summary>
    /// A new game with the tutorial's first dialog closed ("I know the way"), so the turn button is
    /// free.
    /// </summary>
    public void StartPlaying()
    {
        StartNewGame();
        Run("click GUICanvas/EventDialog/Content/HorizontalLayout(Clone)/ButtonsGroup/DialogButton(Clone)#2");
        Run("wait 1");
    }

    public static TestGame Playing()
    {
        var game = new TestGame();
        game.StartPlaying();
        return game;
    }

    public void Dispose()
    {
        Engine.Reset();
    }
}
