using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host as a player would, in a fresh persistent-data folder, with the
/// game's static state from any earlier test dropped first.
/// </summary>
public class TestGame : IDisposable
{
    static readonly Regex DialogButton = new Regex(@"^(GUICanvas/EventDialog/Content/\S+/DialogButton\(Clone\)(#\d+)?) \[button on\]$", RegexOptions.Multiline);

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

    /// <summary>
    /// Ends the turn as a player does, then closes each dialog and picture that keeps the Turn
    /// button off, unless the test looks at them itself.
    /// </summary>
    public void EndTurn(bool closeDialogs = true)
    {
        Run("click GUICanvas/Buttons/Turn");
        Run("wait 5");
        if (closeDialogs)
        {
            CloseDialogs();
        }
    }

    public void CloseDialogs()
    {
        for (int i = 0; i < 10 && Screen.Contains("GUICanvas/Buttons/Turn [button off]"); i++)
        {
            if (Screen.Contains("GUICanvas/FullScreen/FullScreenCanvas/Close [button on]"))
            {
                Run("click GUICanvas/FullScreen/FullScreenCanvas/Close");
            }
            else if (DialogButton.IsMatch(Screen))
            {
                ClickLastDialogButton();
            }
            Run("wait 2");
        }
    }

    /// <summary>Clicks the last button of the dialog shown (the one that closes it).</summary>
    public void ClickLastDialogButton()
    {
        Run("click " + DialogButton.Matches(Screen).Last().Groups[1].Value);
    }

    /// <summary>
    /// Drags with the mouse from one object to another, as often as asked (a worker card each time,
    /// from the card box).
    /// </summary>
    public void Drag(string from, string to, int count = 1)
    {
        for (int i = 0; i < count; i++)
        {
            Run("press " + from);
            Run("release " + to);
        }
    }

    /// <summary>Explores the tech at this place in the techs dialog.</summary>
    public void Explore(int tech)
    {
        Run("click GUICanvas/Buttons/Techs");
        Run("wait 1");
        Run("click GUICanvas/Techs/TechCanvas/Scroll/Viewport/Content/TechView(Clone)#" + tech);
        Run("click GUICanvas/Techs/TechCanvas/Explore");
        Run("wait 2");
    }

    /// <summary>
    /// Pottery researched and its jars traded; the buildings dialog it opens is closed.
    /// </summary>
    public void ResearchPottery()
    {
        Explore(1);
        Run("click GUICanvas/EventDialog/Content/TechLayout(Clone)/ButtonsGroup/DialogButton(Clone)#2");
        Run("wait 1");
        Run("click GUICanvas/Buildings/BuildingCanvas/Close");
        Run("wait 1");
    }

    public void Dispose()
    {
        Engine.Reset();
    }
}
