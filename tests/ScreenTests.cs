using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The screenshot and hide keys, the wait cursor, the debug overlay and the
/// UI scale.
/// </summary>
public class ScreenTests
{
    [Fact]
    public void PWritesAScreenshotAndHHidesAndShowsTheInterface()
    {
        using (var game = TestGame.Playing())
        {
            game.Run("key P");
            string shot = Assert.Single(Directory.GetFiles(Path.Combine(game.DataPath, "screenshots")));
            Assert.Matches(@"[/\\]\d{14}\.png$", shot);

            game.Run("key H");
            Assert.DoesNotContain("GUICanvas/", game.Screen);
            Assert.Contains("Game/Map/Viewport/CellsContainer/NC6", game.Screen);
            game.Run("key H");
            Assert.Contains("GUICanvas/Buttons/Turn [button on]", game.Screen);
        }
    }

    [Fact]
    public void TheCursorWaitsWhileTheEffectsPlayUnlessADialogIsUp()
    {
        using (var game = new TestGame())
        {
            game.StartNewGame();
            var cursor = Object.FindObjectOfType<CursorController>();
            // The tutorial's dialog holds the effect queue, but the player must be able to answer it.
            Assert.True(EffectQueue.IsRunning);
            Assert.Same(cursor.arrow, Engine.CursorTexture);
            game.Run("click GUICanvas/EventDialog/Content/HorizontalLayout(Clone)/ButtonsGroup/DialogButton(Clone)#2");
            game.Run("wait 1");
            Assert.Same(cursor.arrow, Engine.CursorTexture);

            game.Run("click GUICanvas/Buttons/Turn");
            game.Run("wait 0.5");
            Assert.Same(cursor.timer, Engine.CursorTexture);
            game.Run("wait 5");
            Assert.False(EffectQueue.IsRunning);
            Assert.Same(cursor.arrow, Engine.CursorTexture);
        }
    }

    [Fact]
    public void TheDebugOverlayListsTheLoadedEventsWithTheirState()
    {
        using (var game = TestGame.Playing())
        {
            Assert.Contains("GUI: \"4\\ncalendar Run 1 False\\nfunctions Run 1 False\\nglobals Run 1 False\\ntutorial Run 1 False\\n\"", game.Screen);
            game.EndTurn();
            game.EndTurn();
            Assert.Contains("\\ntutorial Finished ", game.Screen);
        }
    }

    [Fact]
    public void EveryCanvasGetsThePhoneScaleAndTheMainOneMore()
    {
        using (var game = new TestGame())
        {
            // A phone's scale for a 1080 pixel high screen on every canvas, hidden ones too, and a fifth
            // more on the main one.
            Assert.Equal(0.931f, Engine.FindByPath("GUICanvas").GetComponent<CanvasScaler>().scaleFactor, 3);
            Assert.Equal(0.776f, Engine.FindByPath("GUICanvas/NotificationCanvas").GetComponent<CanvasScaler>().scaleFactor, 3);
            Assert.Equal(0.776f, Engine.FindByPath("GUICanvas/StartBonus/BonusCanvas", true).GetComponent<CanvasScaler>().scaleFactor, 3);
        }
    }
}
