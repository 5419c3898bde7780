/*
 * Researches techs in the techs dialog of a playing game. Each test opens the dialog through
 * StartAndOpenTechs, selects a tech view by its index and reads the Explore button's state, the
 * price and needs text, the count of available techs and the material of each tech's image, which
 * Material turns into a name.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Researching a tech in the techs dialog.
/// </summary>
public class ResearchTests
{
    const string Techs = "GUICanvas/Techs/TechCanvas/";
    const string Pottery = Techs + "Scroll/Viewport/Content/TechView(Clone)#1";
    const string Bronze = Techs + "Scroll/Viewport/Content/TechView(Clone)#2";

    /// <summary>
    /// The game is returned still open; the caller owns it and disposes of it with using.
    /// </summary>
    static TestGame StartAndOpenTechs()
    {
        var game = TestGame.Playing();
        game.Run("click GUICanvas/Buttons/Techs");
        game.Run("wait 1");
        return game;
    }

    /// <summary>
    /// Names the material of a tech view's main image, so the asserts can tell apart the shades
    /// that show a tech's state.
    /// </summary>
    static string Material(string techView)
    {
        var material = Engine.FindByPath(techView + "/MainImage", true).GetComponent<Image>().material;
        // An image without a material is drawn in full colour, which is how Pottery looks once
        // explored.
        return material == null ? "colour" : material.name;
    }

    [Fact]
    public void ExploringPotteryPaysItsPriceAndShowsItsEvent()
    {
        using (var game = StartAndOpenTechs())
        {
            Assert.Contains("GUICanvas/Techs/Available/Label: \"1\"", game.Screen);
            // Available Pottery is half grey, while Bronze, whose need is not met, is fully grey.
            Assert.Equal("Semigrayscale", Material(Pottery));
            Assert.Equal("Grayscale", Material(Bronze));

            game.Run("click " + Pottery);
            Assert.Contains(Techs + "Explore [button on]", game.Screen);
            game.Run("click " + Techs + "Explore");
            game.Run("wait 2");

            var context = GameContext.Current;
            Assert.True(context.Techs["pottery"].Explored);
            // A playing game starts with 38 food and 28 production, and pottery costs 5 of each:
            // 38 - 5 = 33 food and 28 - 5 = 23 production.
            Assert.Equal(38 - 5, context.ResourcesContext["food"].Count);
            Assert.Equal(28 - 5, context.ResourcesContext["production"].Count);
            Assert.Equal(EventState.Run, context.Events["tech_pottery"].State);
            // The event's bonus_food is 10, the same number that appears in its button label
            // below.
            Assert.Equal(10, context.Events["tech_pottery"].Get("bonus_food").Number);
            // The event closed the techs dialog and shows its own, with the bonus from InitializationMap.
            Assert.DoesNotContain(Techs + "Explore", game.Screen);
            Assert.Contains("TechLayout(Clone)/ButtonsGroup/DialogButton(Clone)#1/Label: \"Store the grain (+10 food)\"", game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }

    [Fact]
    public void BronzeNeedsPotteryAndEnoughOfEachPrice()
    {
        using (var game = StartAndOpenTechs())
        {
            game.Run("hover " + Bronze);
            game.Run("click " + Bronze);
            Assert.Contains(Techs + "Explore [button off]", game.Screen);
            Assert.Contains("Needs: <color=red>Pottery </color>", game.Screen);

            game.Run("click " + Techs + "Close");
            game.ResearchPottery();
            game.Run("click GUICanvas/Buttons/Techs");
            game.Run("wait 1");

            // The trade left 41 food and 20 production; bronze costs 10 of each, and exactly 10 is enough.
            var food = GameContext.Current.ResourcesContext["food"];
            // 9 food is one short of the price, so Explore stays off, the food price turns red and
            // the Available counter disappears.
            food.Count = 9;
            game.Run("click " + Bronze);
            game.Run("hover " + Bronze);
            Assert.Contains(Techs + "Explore [button off]", game.Screen);
            Assert.Contains("Price:<color=red> 10 <icon=food/></color> 10 <icon=production/>", game.Screen);
            Assert.DoesNotContain("GUICanvas/Techs/Available", game.Screen);

            food.Count = 10;
            // The click is repeated so the dialog reads the new count of 10 food.
            game.Run("click " + Bronze);
            Assert.Contains(Techs + "Explore [button on]", game.Screen);
            Assert.Contains("GUICanvas/Techs/Available/Label: \"1\"", game.Screen);
            // Bronze now takes the half-grey shade that Pottery had when it was available.
            Assert.Equal("Semigrayscale", Material(Bronze));
            Assert.Equal("colour", Material(Pottery));
        }
    }
}
