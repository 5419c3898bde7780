/*
 * Checks the cults dialog through the Honour helper: open the dialog, select a cult, press Honor
 * and wait. Honouring the sun costs food, then adds food on each ended turn while its effect icon
 * counts the turns down. Honouring again during a blessing restarts it rather than stacking a
 * second effect. A second test switches to the land map and checks the icon and background sprite
 * ids that a cult cell shows.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Honouring a cult in the cults dialog, and the cult cells of the land map.
/// </summary>
public class CultTests
{
    const string Cults = "GUICanvas/Cults/CultCanvas/";
    const string Sun = Cults + "FirstRow/CultView(Clone)";
    const string Moon = Cults + "SecondRow/CultView(Clone)";
    const string Effect = "GUICanvas/Effects/ContentObject/EventIconView(Clone)";

    /// <summary>
    /// The first wait lets the dialog open before the cult is clicked, and the last lets the
    /// honour's results settle before the caller checks food and icons.
    /// </summary>
    static void Honour(TestGame game, string cult)
    {
        game.Run("click GUICanvas/Buttons/Cults");
        game.Run("wait 1");
        game.Run("click " + cult);
        game.Run("click " + Cults + "Honor");
        game.Run("wait 2");
    }

    [Fact]
    public void HonouringTheSunPaysAndBlessesForThreeTurns()
    {
        using (var game = new TestGame())
        {
            game.StartPlaying();
            var food = GameContext.Current.ResourcesContext["food"];
            var sun = GameContext.Current.Cults["sun"];

            game.Run("click GUICanvas/Buttons/Cults");
            game.Run("wait 1");
            // The moon cult needs a tech not yet researched, so its Honor button stays off and
            // hovering it shows the missing requirement in red.
            game.Run("click " + Moon);
            game.Run("hover " + Moon);
            Assert.Contains(Cults + "Honor [button off]", game.Screen);
            Assert.Contains("Needs: <color=red>Research bronze working.</color>", game.Screen);
            game.Run("click " + Cults + "Close");

            Honour(game, Sun);
            // 38 food before honouring, less the price of 5; the effect icon then shows 3 turns
            // left.
            Assert.Equal(38 - 5, food.Count);
            Assert.True(sun.IsBlessingActive);
            Assert.Contains(Effect + "/Duration/Label: \"3\"", game.Screen);

            game.EndTurn();
            Assert.Equal(33 + 2, food.Count);
            Assert.Contains(Effect + "/Duration/Label: \"2\"", game.Screen);

            // Honoured again during the blessing: the running one ends, the new one pays and lasts 3 turns.
            Honour(game, Sun);
            Assert.Equal(35 - 5, food.Count);
            Assert.Contains(Effect + "/Duration/Label: \"3\"", game.Screen);
            // No second effect icon (#2) appears, so the new blessing replaced the running one.
            Assert.DoesNotContain(Effect + "#2", game.Screen);

            // Turns 3 and 4 bring the tutorial's last dialog and the rating question, closed here.
            game.EndTurn();
            game.EndTurn();
            Assert.True(sun.IsBlessingActive);
            game.EndTurn();
            Assert.False(sun.IsBlessingActive);
            // Trace: 30 food after the second honour, then +2 on each of the three ended turns
            // gives 36, after which the blessing is no longer active and its icon is gone.
            Assert.Equal(30 + 3 * 2, food.Count);
            Assert.DoesNotContain(Effect, game.Screen);
            Assert.True(GameContext.Current.WasEventEnded("cult_sun"));
        }
    }

    [Fact]
    public void ACultCellShowsTheTribeIconOnItsRelationshipColour()
    {
        using (var game = new TestGame())
        {
            game.StartNewGame();
            GameContext.Current.SwitchToEgypt();
            game.Run("wait 1");

            var cell = GameContext.Current.Egypt.Cells["EG1"];
            var icon = Engine.FindByPath("Game/Map/Viewport/CellsContainer/EG1").GetComponentInChildren<MapIconView>();
            // A 1080 pixel high screen takes the HD variants.
            Assert.Equal("icon_tribe_hawk_hd", icon.IconId);
            var colours = new[] { "work_azure", "work_yellow", "work_red" };
            // The relationship's enum value indexes the colour array: 0 gives work_azure_hd, 1
            // work_yellow_hd and 2 work_red_hd.
            Assert.Equal(colours[(int)cell.TribeRelationship] + "_hd", icon.BackgroundId);
            Assert.Empty(Engine.Errors);
        }
    }
}
