using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Switching maps, dragging and pinching the map, the camera moved by the
/// game, and a cell explored in the fog.
/// </summary>
public class MapTests
{
    const string Cells = "Game/Map/Viewport/CellsContainer/";

    [Fact]
    public void TheLandMapShowsItsCellsAndTheCityComesBackWithItsOwn()
    {
        using (var game = TestGame.Playing())
        {
            // Unlocked as the tutorial's end does.
            GameContext.Current.UIState.EgyptButtonLocked = false;
            game.Run("wait 0.1");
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
        }
    }

    [Fact]
    public void DraggingTheMapMovesItUntilItsCornerReachesTheScreensEdge()
    {
        using (var game = TestGame.Playing())
        {
            var viewport = Engine.FindByPath("Game/Map/Viewport").transform;
            var drag = Object.FindObjectOfType<MapDragController>();
            var screenMin = Camera.main.ScreenToWorldPoint(Vector3.zero);

            // From the map's centre to the Turn button the map moves by as much, until its corner
            // stops it at the screen's edge.
            game.Drag("Game/Map", "GUICanvas/Buttons/Turn");
            Assert.Equal(-4.5f, viewport.localPosition.y, 3);
            Assert.Equal(screenMin.x, drag.LeftDown.bounds.min.x, 3);
            game.Drag("Game/Map", "GUICanvas/Buttons/Turn");
            Assert.Equal(-screenMin.y, drag.TopRight.bounds.max.y, 3);
        }
    }

    [Fact]
    public void APinchZoomsTheMapWithinItsLimitsAndMovesTheCellsUnderAPoint()
    {
        using (var game = TestGame.Playing())
        {
            var viewport = Engine.FindByPath("Game/Map/Viewport").transform;
            var drag = Object.FindObjectOfType<MapDragController>();
            var nc6 = GameContext.Current.City.Cells["NC6"];
            // The map starts centred on NC6: a card dropped at the screen's centre lands there.
            game.Drag("GUICanvas/CardBox", "GUICanvas");
            Assert.Equal(1, nc6.WorkersCount);

            // The spread is measured from the first frame the fingers moved (1.2 times apart) to the
            // last (2 times), then the scale stops at 2.
            game.Run("pinch 2");
            Assert.Equal(5 / 3f, viewport.localScale.x, 3);
            game.Run("pinch 2");
            Assert.Equal(2f, viewport.localScale.x);
            // Pinched in, the map shrinks until it fills the screen's width, and no more.
            game.Run("pinch 0.1");
            Assert.Equal(Camera.main.orthographicSize * 2 * Camera.main.aspect, drag.TopRight.bounds.max.x - drag.LeftDown.bounds.min.x, 3);

            // NC6 has left the screen's centre: a card dropped there goes back to the box.
            game.Drag("GUICanvas/CardBox", "GUICanvas");
            Assert.Equal(1, nc6.WorkersCount);
            Assert.Equal(1, GameContext.Current.BusyWorkers);
        }
    }

    [Fact]
    public void LookToInTheBuildingsDialogGlidesTheCameraToTheBuildingsCell()
    {
        using (var game = TestGame.Playing())
        {
            var quarry = Engine.FindByPath(Cells + "NC7").transform;
            Assert.True(quarry.position.x > 5);
            game.Run("click GUICanvas/Buttons/Buildings");
            game.Run("wait 1");
            // The forge stands on NC7.
            game.Run("click GUICanvas/Buildings/BuildingCanvas/Scroll/Viewport/Content/BuildingView(Clone)#2");
            game.Run("click GUICanvas/Buildings/BuildingCanvas/LookTo");
            Assert.DoesNotContain("GUICanvas/Buildings/BuildingCanvas/", game.Screen);
            game.Run("wait 3");
            // As close to the centre as the map's right edge lets it come.
            Assert.Equal(-Camera.main.ScreenToWorldPoint(Vector3.zero).x, Object.FindObjectOfType<MapDragController>().TopRight.bounds.max.x, 3);
            Assert.InRange(quarry.position.x, 0, 1);
            Assert.Equal(0, quarry.position.y, 3);
        }
    }

    [Fact]
    public void AGlideAskingForMoreZoomThanTheMapAllowsStopsAtTheLimitAndFreesTheCamera()
    {
        using (var game = TestGame.Playing())
        {
            Object.FindObjectOfType<MapDragController>().LookToAsync(GameContext.Current.City.Cells["NC6"], 3);
            game.Run("wait 4");
            Assert.Equal(2f, Engine.FindByPath("Game/Map/Viewport").transform.localScale.x);
            Assert.False(EffectQueue.IsRunning);
            Assert.Contains("GUICanvas/Buttons/Turn [button on]", game.Screen);
        }
    }

    [Fact]
    public void ScoutsBackFromTheHillsClearTheirFogAndAQuickloadKeepsEveryCellIcon()
    {
        using (var game = TestGame.Playing())
        {
            var gc = GameContext.Current;
            var hills = gc.City.Cells["NC8"];
            var view = Engine.FindByPath(Cells + "NC8").transform;
            var fog = Engine.FindByPath("Game/Map/Viewport/FOW").transform.Cast<Transform>()
                .Where(f => (f.position - view.position).magnitude < 2.5f).ToList();
            // What the granary's level event does once the granary is built.
            gc.Events["build_granary_1"].SafeCall("SendScouts");
            game.Run("wait 2");
            game.CloseDialogs();
            Assert.Equal(2, hills.CurrentCellTask.Complexity);
            Assert.Contains(fog, f => f.gameObject.activeSelf);

            // Two workers bring them back in a turn.
            game.Drag("GUICanvas/CardBox", Cells + "NC8", 2);
            game.Run("wait 1");
            Assert.Contains(Cells + "NC8/Label/Text: \"2/2\"", game.Screen);
            Assert.Contains("ResourcePanelView_food/ProductivityLabel: \"-2\"", game.Screen);
            game.EndTurn(false);
            game.Run("wait 4");

            // scouts_return explored NC8 and moved the camera to it, as far as the top edge lets it.
            Assert.True(hills.IsExplored);
            Assert.Equal(0, hills.TasksCount);
            Assert.All(fog, f => Assert.False(f.gameObject.activeSelf));
            Assert.Contains(Cells + "NC8/IconsArea/MapIcon(Clone)#1/Label/Text: \"1\"", game.Screen);
            Assert.InRange(view.position.x, -0.1f, 0.1f);
            Assert.InRange(view.position.y, 0, 3);
            Assert.Contains("Header: \"" + LocalizationManager.Get("scouts_return_header") + "\"", game.Screen);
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
