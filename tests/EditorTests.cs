using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The map editor's scene, its clouds over the map and the cells they leave clear.
/// </summary>
public class EditorTests
{
    static Transform[] Clouds()
    {
        return Engine.FindByPath("EditorMap/Clouds", true).transform.Cast<Transform>().ToArray();
    }

    [Fact]
    public void TheEditorHidesTheCloudsOverItsCellAndGeneratesThemAnew()
    {
        using (var game = new TestGame())
        {
            game.Run("call MainController.SwitchSceneImmediately Editor");
            game.Run("wait 0.1");
            var clouds = Clouds();
            // The cell NC6 covers the square from -3 to 3 around the map's centre.
            Assert.All(clouds, c => Assert.Equal(Mathf.Abs(c.position.x) > 3 || Mathf.Abs(c.position.y) > 3, c.gameObject.activeSelf));
            Assert.Contains(clouds, c => !c.gameObject.activeSelf);

            game.Run("call EditorMap.GenerateClouds");
            Assert.All(clouds, c => Assert.True(c == null));
            Assert.NotEmpty(Clouds());
            Assert.All(Clouds(), c => Assert.Equal(Mathf.Abs(c.position.x) > 3 || Mathf.Abs(c.position.y) > 3, c.gameObject.activeSelf));
        }
    }
}
