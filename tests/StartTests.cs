using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstSceneSwitchesToTheMenu()
    {
        using (var game = new TestGame())
        {
            Assert.Equal(Scenes.Menu, Engine.CurrentScene);
            Assert.Contains("GUICanvas/Content/Copyright: \"" + LocalizationManager.Get("ui_copyright") + " " + GlobalConfig.Instance.Version + "\"", game.Screen);
            Assert.Contains("GUICanvas/Content/NewGame [button on]", game.Screen);
            Assert.Contains("GUICanvas/Content/Load [button off]", game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }
}
