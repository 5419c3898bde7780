/*
 * Changes the sounds, music, autosave and optimization settings in the main menu, then restarts
 * with a new TestGame on the same data path and checks that the panel shows them and that
 * GlobalState keeps them. Turning the optimization toggle off during a game must take effect in
 * GlobalState at once and ask for a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings panel.
/// </summary>
public class SettingsTests
{
    [Fact]
    public void SettingsShowApplyAndOutlastARestartAndTheToggleAsksForARestartInTheGame()
    {
        string dataPath;
        using (var game = new TestGame())
        {
            game.Run("click GUICanvas/Content/Settings");
            game.Run("wait 1");
            game.Run("set GUICanvas/Settings/SoundsSlider 0.5");
            game.Run("set GUICanvas/Settings/MusicSlider 0.25");
            // The slider's value is not the number of turns: 3 is read back as every 5 turns.
            game.Run("set GUICanvas/Settings/AutosaveSlider 3");
            game.Run("set GUICanvas/Settings/UseOptimization true");
            // The wait lets the changed volumes reach the audio sources before they are read.
            game.Run("wait 3");
            // Every audio source under the SoundController takes the sounds volume.
            Assert.All(Object.FindObjectOfType<SoundController>().GetComponentsInChildren<AudioSource>(), s => Assert.Equal(0.5f, s.volume));
            Assert.Equal(0.25f, MusicController.instance.GetComponent<AudioSource>().volume);
            dataPath = game.DataPath;
        }
        // A new TestGame on the same data path stands for restarting the program, so the checks
        // below only see what was stored.
        using (var game = new TestGame(dataPath))
        {
            game.Run("click GUICanvas/Content/Settings");
            game.Run("wait 1");
            Assert.Contains("GUICanvas/Settings/SoundsLabel: \"Sounds: 50%\"", game.Screen);
            Assert.Contains("GUICanvas/Settings/MusicLabel: \"Music: 25%\"", game.Screen);
            Assert.Contains("GUICanvas/Settings/AutosaveLabel: \"Autosave: every 5 turns\"", game.Screen);
            Assert.Equal(AutosaveFreq.Every5Turns, GlobalState.Instance.AutosaveFrequency);
            Assert.Contains("GUICanvas/Settings/UseOptimization [toggle on]", game.Screen);

            game.Run("click GUICanvas/Settings/Close");
            game.StartPlaying();
            game.Run("click GUICanvas/Buttons/Menu");
            game.Run("wait 1");
            game.Run("click GUICanvas/GameMenu/MenuCanvas/Settings");
            game.Run("wait 1");
            // Switched off in the game, the setting changes in GlobalState at once, and a restart
            // notice is shown once the menu is left with Continue.
            game.Run("set GUICanvas/Settings/UseOptimization false");
            game.Run("click GUICanvas/Settings/Close");
            game.Run("click GUICanvas/GameMenu/MenuCanvas/Continue");
            game.Run("wait 2");
            Assert.False(GlobalState.Instance.UseGrapicOptimization);
            Assert.Contains("Header: \"Restart needed\"", game.Screen);
            Assert.Empty(Engine.Errors);
        }
    }
}
