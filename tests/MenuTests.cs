/*
 * Drives the main menu the way a player would: each test starts a fresh TestGame, clicks objects
 * by their path and then checks either the text of game.Screen or what Engine recorded, such as a
 * quit request or the URLs opened.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu's information notice, its Exit, and its social and help links.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Every line of the notice starts with this prefix, so the DoesNotContain check after Close
    /// proves the whole notice is gone.
    /// </summary>
    const string Notice = "GUICanvas/NotificationCanvas/";

    [Fact]
    public void TheInformationNoticeGreetsTheMenuUntilItIsClosed()
    {
        using (var game = new TestGame())
        {
            // Header and message are compared with LocalizationManager's own strings, so the check
            // holds in whichever language is loaded.
            Assert.Contains(Notice + "Notification/Header: \"" + LocalizationManager.Get("ui_information_window_title") + "\"", game.Screen);
            Assert.Contains(Notice + "Notification/Message: \"" + LocalizationManager.Get("ui_information_window_message") + "\"", game.Screen);
            game.Run("click " + Notice + "Close");
            Assert.DoesNotContain(Notice, game.Screen);
            Assert.Contains("GUICanvas/Content/NewGame [button on]", game.Screen);
        }
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        using (var game = new TestGame())
        {
            game.Run("click GUICanvas/Content/Exit");
            Assert.True(Engine.QuitRequested);
        }
    }

    [Fact]
    public void TheSocialButtonsOpenTheConfiguredPagesAndHelpTheLocalizedOne()
    {
        using (var game = new TestGame())
        {
            // The expected links are read from config/global_config at run time, so changing a
            // link there needs no change here.
            var config = JObject.Parse(Resources.Load<TextAsset>("config/global_config").text);
            var pages = new[] { "Facebook", "VK", "Twitter", "Website", "Weibo", "Troubleshooting" };
            foreach (var page in pages)
            {
                game.Run("click GUICanvas/Content/" + page);
            }
            // The five keys match the first five buttons in click order, and Troubleshooting's
            // page comes from localization instead; Assert.Equal compares the sequences in order,
            // so each click must open exactly one URL, in the order clicked.
            var expected = new[] { "FacebookURL", "VkURL", "TwitterURL", "Website", "WeiboURL" }.Select(key => (string)config[key]);
            Assert.Equal(expected.Append(LocalizationManager.Get("troubleshooting_url")), Engine.OpenedUrls);
        }
    }
}
