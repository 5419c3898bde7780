using UnityEngine;
using Xunit;

/// <summary>
/// J12: two fingers zoom the map about the screen's centre.
/// </summary>
public class ZoomTests
{
    static void DropCardAtScreenCentre(TestGame game)
    {
        game.Run("press GUICanvas/CardBox");
        game.Run("release GUICanvas");
    }

    [Fact]
    public void APinchZoomsTheMapWithinItsLimitsAndMovesTheCellsUnderAPoint()
    {
        using (var game = TestGame.Playing())
        {
            var viewport = Engine.FindByPath("Game/Map/Viewport").transform;
            var drag = Object.FindObjectOfType<MapDragController>();
            var nc6 = GameContext.Current.City.Cells["NC6"];
            // The map starts centred on NC6.
            DropCardAtScreenCentre(game);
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
            DropCardAtScreenCentre(game);
            Assert.Equal(1, nc6.WorkersCount);
            Assert.Equal(1, GameContext.Current.BusyWorkers);
        }
    }
}
