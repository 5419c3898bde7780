using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MapTests
{
    const string Cells = "Game/Map/Viewport/CellsContainer/";

    [Fact]
    public void TheMapSwitchesDragsFollowsScriptsAndClearsTheFogOfAnExploredCell()
    {
        using (var game = new TestGame())
        {
            game.StartNewGame();
            TurnsThroughDialogs.Close(game);
            var viewport = Engine.FindByPath("Game/Map/Viewport").transform;
            var drag = Object.FindObjectOfType<MapDragController>();
            var screenMin = Camera.main.ScreenToWorldPoint(Vector3.zero);

            // Dragging from the map's centre to the Turn button moves the map by as much, until the
            // map's corner stops it at the screen's edge.
            game.Run("press Game/Map");
            game.Run("release GUICanvas/Buttons/Turn");
            Assert.Equal(-4.5f, viewport.localPosition.y, 3);
            Assert.Equal(screenMin.x, drag.LeftDown.bounds.min.x, 3);
            game.Run("press Game/Map");
            game.Run("release GUICanvas/Buttons/Turn");
            Assert.Equal(-screenMin.y, drag.TopRight.bounds.max.y, 3);

            // Pottery, then the granary on NC6, built by two workers in two turns.
            game.Run("click GUICanvas/Buttons/Techs");
            game.Run("wait 1");
            game.Run("click GUICanvas/Techs/TechCanvas/Scroll/Viewport/Content/TechView(Clone)#1");
            game.Run("click GUICanvas/Techs/TechCanvas/Explore");
            game.Run("wait 2");
            game.Run("click GUICanvas/EventDialog/Content/TechLayout(Clone)/ButtonsGroup/DialogButton(Clone)#1");
            game.Run("wait 2");
            game.Run("click GUICanvas/Buildings/BuildingCanvas/Scroll/Viewport/Content/BuildingView(Clone)#1");
            game.Run("click GUICanvas/Buildings/BuildingCanvas/Build");
            game.Run("wait 1");
            for (int i = 0; i < 2; i++)
            {
                game.Run("press GUICanvas/CardBox");
                game.Run("release GUICanvas/CurrentBuilding");
            }
            TurnsThroughDialogs.EndTurn(game);
            TurnsThroughDialogs.EndTurn(game);

            // The land map opens on turn 3; the city's views come back when switching back.
            var city = Enumerable.Range(6, 3).Select(i => Engine.FindByPath(Cells + "NC" + i)).ToList();
            game.Run("click GUICanvas/Buttons/Egypt");
            game.Run("wait 0.5");
            Assert.Contains(Cells + "EG1/TooltipCanvas/Tooltip/Text: \"" + LocalizationManager.Get("cell_eg1_tip") + "\"", game.Screen);
            Assert.NotNull(Engine.FindByPath(Cells + "EG2"));
            Assert.All(city, cell => Assert.False(cell.activeSelf));
            game.Run("click GUICanvas/Buttons/City");
            game.Run("wait 0.5");
            Assert.Equal(city, Enumerable.Range(6, 3).Select(i => Engine.FindByPath(Cells + "NC" + i)));
            Assert.Null(Engine.FindByPath(Cells + "EG1"));

            // The granary sent scouts to NC8, in the fog; two workers bring them back in a turn.
            var hills = Engine.FindByPath(Cells + "NC8").transform;
            var fog = Engine.FindByPath("Game/Map/Viewport/FOW").transform.Cast<Transform>()
                .Where(f => (f.position - hills.position).magnitude < 2.5f).ToList();
            Assert.Contains(fog, f => f.gameObject.activeSelf);
            for (int i = 0; i < 2; i++)
            {
                game.Run("press GUICanvas/CardBox");
                game.Run("release " + Cells + "NC8");
            }
            game.Run("click GUICanvas/Buttons/Turn");
            game.Run("wait 5");
            TurnsThroughDialogs.ClickLast(game);
            game.Run("wait 5");

            // scouts_return explored NC8 and moved the camera to it, as far as the top edge lets it.
            Assert.True(GameContext.Current.City.Cells["NC8"].IsExplored);
            Assert.All(fog, f => Assert.False(f.gameObject.activeSelf));
            Assert.Contains(Cells + "NC8/IconsArea/MapIcon(Clone)#1/Label/Text: \"1\"", game.Screen);
            Assert.InRange(hills.position.x, -0.1f, 0.1f);
            Assert.InRange(hills.position.y, 0, 3);
            Assert.Contains(LocalizationManager.Get("scouts_return_header"), game.Screen);
            Assert.Empty(Engine.Errors);

            // After a quickload the cells show the same icons, none of them destroyed with the old scene.
            string icons = string.Join("\n", game.Screen.Split('\n').Where(l => l.StartsWith(Cells)));
            game.Run("key F5");
            game.Run("key F9");
            game.Run("wait 8");
            Assert.Equal(icons, string.Join("\n", game.Screen.Split('\n').Where(l => l.StartsWith(Cells))));
            Assert.DoesNotContain("\n: ", "\n" + game.Screen);
        }
    }
}

/// <summary>
/// Ends turns as a player does, closing each dialog and picture that holds the Turn button.
/// </summary>
internal static class TurnsThroughDialogs
{
    static readonly Regex DialogButton = new Regex(@"^(GUICanvas/EventDialog/Content/\S+/DialogButton\(Clone\)(#\d+)?) \[button on\]$", RegexOptions.Multiline);

    /// <summary>Clicks the last button of the dialog shown (the one that closes it).</summary>
    public static void ClickLast(TestGame game)
    {
        game.Run("click " + DialogButton.Matches(game.Screen).Last().Groups[1].Value);
    }

    public static void Close(TestGame game)
    {
        for (int i = 0; i < 10 && game.Screen.Contains("GUICanvas/Buttons/Turn [button off]"); i++)
        {
            if (game.Screen.Contains("GUICanvas/FullScreen/FullScreenCanvas/Close [button on]"))
            {
                game.Run("click GUICanvas/FullScreen/FullScreenCanvas/Close");
            }
            else if (DialogButton.IsMatch(game.Screen))
            {
                ClickLast(game);
            }
            game.Run("wait 2");
        }
    }

    public static void EndTurn(TestGame game)
    {
        game.Run("click GUICanvas/Buttons/Turn");
        game.Run("wait 5");
        Close(game);
    }
}
