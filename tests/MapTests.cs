using System.Linq;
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
            game.CloseDialogs();
            var viewport = Engine.FindByPath("Game/Map/Viewport").transform;
            var drag = Object.FindObjectOfType<MapDragController>();
            var screenMin = Camera.main.ScreenToWorldPoint(Vector3.zero);

            // Dragging from the map's centre to the Turn button moves the map by as much, until the
            // map's corner stops it at the screen's edge.
            game.Drag("Game/Map", "GUICanvas/Buttons/Turn");
            Assert.Equal(-4.5f, viewport.localPosition.y, 3);
            Assert.Equal(screenMin.x, drag.LeftDown.bounds.min.x, 3);
            game.Drag("Game/Map", "GUICanvas/Buttons/Turn");
            Assert.Equal(-screenMin.y, drag.TopRight.bounds.max.y, 3);

            // Pottery, then the granary on NC6, built by two workers in two turns.
            game.Explore(1);
            game.Run("click GUICanvas/EventDialog/Content/TechLayout(Clone)/ButtonsGroup/DialogButton(Clone)#1");
            game.Run("wait 2");
            game.Run("click GUICanvas/Buildings/BuildingCanvas/Scroll/Viewport/Content/BuildingView(Clone)#1");
            game.Run("click GUICanvas/Buildings/BuildingCanvas/Build");
            game.Run("wait 1");
            game.Drag("GUICanvas/CardBox", "GUICanvas/CurrentBuilding", 2);
            game.EndTurn();
            game.EndTurn();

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
            game.Drag("GUICanvas/CardBox", Cells + "NC8", 2);
            game.Run("click GUICanvas/Buttons/Turn");
            game.Run("wait 5");
            game.ClickLastDialogButton();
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
