/*
 * Plays turns with the Turn button and checks the HUD against the model. Resource counts must grow
 * by exactly the productivity shown before the click. The turn number and the calendar year must
 * advance together, including the step from BC to AD. Shown reads a signed number out of the
 * screen description, so each check compares the text the player sees with the game state.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The end of a turn, and the HUD that shows its results.
/// </summary>
public class TurnTests
{
    static int Shown(TestGame game, string path)
    {
        // Takes the quoted signed integer after the path; for example ProductivityLabel: "+4"
        // gives 4, since int.Parse accepts the plus. A missing label leaves the group empty, and
        // int.Parse then throws, which fails the test.
        return int.Parse(Regex.Match(game.Screen, Regex.Escape(path) + ": \"([-+]?\\d+)\"").Groups[1].Value);
    }

    [Fact]
    public void ThreeTurnsAddTheShownProductionAndFollowTheCalendar()
    {
        using (var game = TestGame.Playing())
        {
            // Two cards on NC6; the tooltip's +4 from the fields matches the +2 per worker that
            // WorkerTests sees on the same cell.
            game.Drag("GUICanvas/CardBox", "Game/Map/Viewport/CellsContainer/NC6", 2);
            game.Run("hover GUICanvas/Resources/ResourcePanelView_food");
            Assert.Contains("<color=green>+4</color> from the fields", game.Screen);

            const string food = "GUICanvas/Resources/ResourcePanelView_food/";
            const string production = "GUICanvas/Resources/ResourcePanelView_production/";
            // Years after turns 2, 3 and 4, indexed by turn - 2. The steps are uneven (49, then
            // 1), so the years are listed rather than computed.
            int[] years = { 3099, 3050, 3049 };
            for (int turn = 2; turn <= 4; turn++)
            {
                // Read before the click, so the totals after the turn are compared with what the
                // player was shown.
                int foodBefore = Shown(game, food + "CountLabel");
                int productionBefore = Shown(game, production + "CountLabel");
                int foodShown = Shown(game, food + "ProductivityLabel");
                int productionShown = Shown(game, production + "ProductivityLabel");
                game.Run("click GUICanvas/Buttons/Turn");
                // Half a second in, the next-turn panel is still up and the button reads Please
                // wait, so these checks must come before the longer wait.
                game.Run("wait 0.5");
                Assert.Contains("NextTurnPanel/Panel/MainLabel: \"Riverside, year " + years[turn - 2] + " BC\"", game.Screen);
                // The game starts with three citizens (WorkerTests reaches four after one
                // AddWorker), and two of them are on NC6.
                Assert.Contains("NextTurnPanel/Panel/PopulationLabel: \"Free workers: 1\"", game.Screen);
                Assert.Contains("Buttons/Turn/Label: \"Please wait...\"", game.Screen);
                game.Run("wait 6");

                Assert.Equal(turn, GameContext.Current.Turn);
                Assert.Equal(years[turn - 2], GameContext.Current.Year);
                // For example, a count of 10 with +4 shown must read 14. Checking the model's food
                // count as well keeps the label from only agreeing with itself.
                Assert.Equal(foodBefore + foodShown, Shown(game, food + "CountLabel"));
                Assert.Equal(productionBefore + productionShown, Shown(game, production + "CountLabel"));
                Assert.Equal(foodBefore + foodShown, GameContext.Current.ResourcesContext["food"].Count);
                Assert.Contains("Stats/TurnLabel: \"Turn " + turn + "\"", game.Screen);
                Assert.Contains("Stats/YearLabel: \"Year " + years[turn - 2] + " BC\"", game.Screen);
                if (turn == 3)
                {
                    // The tutorial ends here with a dialog; Close is its second button.
                    game.Run("click GUICanvas/EventDialog/Content/HorizontalLayout(Clone)/ButtonsGroup/DialogButton(Clone)#2");
                    // Lets the dialog close before the next pass reads the labels again.
                    game.Run("wait 3");
                }
            }
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void TheYearCountsDownPastZero()
    {
        using (var game = TestGame.Playing())
        {
            // Year 1 BC plus one turn is expected to give -1, which the label shows as 1 AD. The
            // year skips zero, and negative values are AD.
            GameModelProvider.GetGameModel().Year = 1;
            game.EndTurn();

            Assert.Equal(-1, GameContext.Current.Year);
            Assert.Contains("Stats/YearLabel: \"Year 1 AD\"", game.Screen);
        }
    }
}
