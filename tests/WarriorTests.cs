using Xunit;

/// <summary>
/// The warriors: the buttons that send citizens to the army, and the army in the raiders' battle.
/// </summary>
public class WarriorTests
{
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

            // Bronze, after pottery, brings the raiders.
            game.ResearchPottery();
            game.Explore(2);
            game.Run("click GUICanvas/Techs/TechCanvas/Close");
            game.Run("wait 2");
            // Ten men and two for the warrior meet the raiders.
            Assert.Contains("GUICanvas/EventDialog/Content/WarLayout(Clone)/PlayerStrenght: \"12\"", game.Screen);
        }
    }
}
