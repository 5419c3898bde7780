using Xunit;

/// <summary>
/// J23's warriors: the buttons that send citizens to the army, and the army in the raiders' battle.
/// </summary>
public class WarriorTests
{
    const string Techs = "GUICanvas/Techs/TechCanvas/";

    [Fact]
    public void WarriorsLeaveTheCityAndEachStrengthensTheBattle()
    {
        using (var game = TestGame.Playing())
        {
            game.Run("click GUICanvas/Population/AddWarrior");
            game.Run("click GUICanvas/Population/AddWarrior");
            game.Run("click GUICanvas/Population/KillWarrior");
            game.Run("wait 1");
            // Two citizens joined the army and one of them fell.
            Assert.Equal(1, GameContext.Current.Events["functions"].GetInt("warriors"));
            Assert.Equal(1, GameContext.Current.Population);
            Assert.Contains("GUICanvas/Stats/PopulationLabel: \"1/6\"", game.Screen);

            // Pottery, its jars traded and the buildings it shows closed; then bronze brings the raiders.
            game.Run("click GUICanvas/Buttons/Techs");
            game.Run("wait 1");
            game.Run("click " + Techs + "Scroll/Viewport/Content/TechView(Clone)#1");
            game.Run("click " + Techs + "Explore");
            game.Run("wait 2");
            game.Run("click GUICanvas/EventDialog/Content/TechLayout(Clone)/ButtonsGroup/DialogButton(Clone)#2");
            game.Run("wait 1");
            game.Run("click GUICanvas/Buildings/BuildingCanvas/Close");
            game.Run("wait 1");
            game.Run("click GUICanvas/Buttons/Techs");
            game.Run("wait 1");
            game.Run("click " + Techs + "Scroll/Viewport/Content/TechView(Clone)#2");
            game.Run("click " + Techs + "Explore");
            game.Run("click " + Techs + "Close");
            game.Run("wait 2");
            // Ten men and two for the warrior meet the raiders.
            Assert.Contains("GUICanvas/EventDialog/Content/WarLayout(Clone)/PlayerStrenght: \"12\"", game.Screen);
        }
    }
}
