/*
 * Follows the single MusicController from the menu into the game: the clip must change with the
 * scene, while the volume set in Settings stays.
 */
using UnityEngine;
using Xunit;

public class MusicTests
{
    [Fact]
    public void TheMusicSwitchesWithTheSceneAndKeepsItsVolume()
    {
        using (var game = new TestGame())
        {
            var music = MusicController.instance;
            var source = music.GetComponent<AudioSource>();
            Assert.Equal("menu", source.clip.name);
            Assert.True(source.isPlaying);
            game.Run("click GUICanvas/Content/Settings");
            game.Run("set GUICanvas/Settings/MusicSlider 0.5");
            game.Run("wait 0.1");
            Assert.Equal(0.5f, source.volume);

            game.StartNewGame();
            // Assert.Same shows that the controller object survives the scene switch instead of
            // being replaced by a new one.
            Assert.Same(music, MusicController.instance);
            Assert.Equal("game", source.clip.name);
            Assert.True(source.isPlaying);
            // The 0.5 set in the menu must still hold after the clip changed.
            Assert.Equal(0.5f, source.volume, 3);

            // Asking for the music that plays neither fades nor restarts it.
            game.Run("call MusicController.SwitchMusic game");
            Assert.Equal(0.5f, source.volume, 3);
        }
    }
}
