/*
 * Runs the game from its first scene and checks the opening menu, the banner log and the
 * persistence of saved settings across quit and restart. Each test drives play with `Game.Run` and
 * reads state through `Host.Screen`, `PlayerPrefs` and `AppManager`.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FromSceneZeroToTheMenuOfLevelOne()
    {
        string log = Game.Start();

        Assert.Contains("Loaded Banner\nBanner size: 320 50", log);
        string screen = Host.Screen();
        Assert.Contains("Level: LEVEL 1\n", screen);
        Assert.Contains("Coin Count: 100\n", screen);
        Assert.Contains("Mult: 1X<size=40> / 2X</size>\n", screen);
        Assert.NotNull(GameObject.Find("Menu"));
        Assert.Null(GameObject.Find("New"));
        Transform progress = GameObject.Find("Progress").transform;
        // The first three progress dots show with the Ring sprite; `||` skips the sprite check for
        // the two hidden dots.
        for (int i = 0; i < 5; i++)
        {
            GameObject dot = progress.GetChild(i).gameObject;
            Assert.Equal(i < 3, dot.activeSelf);
            Assert.True(i >= 3 || dot.GetComponent<SpriteRenderer>().sprite.name == "Ring");
        }
    }

    [Fact]
    public void QuitSavesAndTheNextStartReloads()
    {
        Game.Start();
        // Toggling music turns it off, and the wait lets the closing settings page finish first.
        Game.Run("tap Settings Button", "tap Music", "tap Settings Back", "wait 1");
        string log = Game.Run("quit");
        Assert.Contains("FB.LogAppEvent: Quit App", log);

        Game.Start(freshSave: false);
        Assert.True(AppManager.Instance.musicDisabled);
        Assert.False(AppManager.Instance.musicSource.isPlaying);
        Assert.Contains("Coin Count: 100\n", Host.Screen());
        // The first run, with its waits, is expected to have logged more than 3 seconds of play.
        float firstRun = PlayerPrefs.GetFloat("TotalSecondsPlayed");
        Assert.True(firstRun > 3);

        // `resetSave` makes the next start bring music back, yet the play-time total must keep
        // growing past the first run's value.
        AppManager.Instance.resetSave = true;
        Game.Run("quit");
        Game.Start(freshSave: false);
        Assert.False(AppManager.Instance.musicDisabled);
        Assert.True(PlayerPrefs.GetFloat("TotalSecondsPlayed") > firstRun + 1.5f);
    }
}
