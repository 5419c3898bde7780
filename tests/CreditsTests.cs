/*
 * Opens the credits from the main menu and checks that the lines under the credits container are
 * the localized texts of four keys, in order, beside a studio logo image. It then checks that the
 * container moves upward over time, and that the main menu returns with its NewGame button on and
 * the container destroyed, both when the scroll ends and when Escape is pressed early.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CreditsTests
{
    const string Container = "GUICanvas/Credits/CreditsCanvas/Container";

    [Fact]
    public void TheCreditsScrollTheEntriesOfTheLanguageAndComeBackToTheMenu()
    {
        using (var game = new TestGame())
        {
            game.Run("click GUICanvas/Content/Credits");
            // Each matching screen line ends with its text in double quotes, so Split('"')[1]
            // takes the text, which is compared to the localized keys in the same order.
            var lines = game.Screen.Split('\n').Where(l => l.StartsWith(Container)).ToList();
            var expected = new[] { "credits_header_made_by", "credits_text_team", "credits_header_thanks", "credits_text_players" };
            Assert.Equal(expected.Select(key => LocalizationManager.Get(key)), lines.Select(l => l.Split('"')[1]));
            Assert.Contains("logo_studio", Engine.FindByPath(Container).GetComponentInChildren<Image>().sprite.name);
            Assert.DoesNotContain("GUICanvas/Content/NewGame", game.Screen);

            var container = Engine.FindByPath(Container).transform;
            float start = container.localPosition.y;
            game.Run("wait 2");
            // A rising local y means the entries scroll upward; after 2 + 15 seconds the run is
            // over and the credits have closed on their own.
            Assert.True(container.localPosition.y > start);
            game.Run("wait 15");
            Assert.Contains("GUICanvas/Content/NewGame [button on]", game.Screen);
            Assert.Null(Engine.FindByPath(Container));

            // A key closes them before their end.
            game.Run("click GUICanvas/Content/Credits");
            game.Run("key Escape");
            Assert.Contains("GUICanvas/Content/NewGame [button on]", game.Screen);
            Assert.Null(Engine.FindByPath(Container));
        }
    }
}
