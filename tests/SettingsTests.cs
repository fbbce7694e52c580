/*
 * Drives the settings page. Opening and closing it moves the camera and hides the HUD. The music,
 * sounds and haptics toggles flip and are saved across a restart. Social links pay their coin
 * reward once. Reset asks for confirmation before it wipes the save, and Remove Ads succeeds only
 * when the store pays.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// A button's label is the text on its first child.
    /// </summary>
    static Text Label(string button)
    {
        return GameObject.Find(button).transform.GetChild(0).GetComponent<Text>();
    }

    [Fact]
    public void TogglesFlipAndAreSaved()
    {
        Game.Start();
        // Tapping the button twice still leaves one settings page, and the camera moves to x = 30.
        Game.Run("tap Settings Button", "tap Settings Button", "wait 1");
        Assert.Single(Engine.SceneObjects(), g => g.name == "Settings Page");
        Assert.InRange(Camera.main.transform.position.x, 29.9f, 30f);
        Assert.Null(GameObject.Find("Level"));
        Assert.Null(GameObject.Find("Progress"));
        Assert.Null(GameObject.Find("Mult"));
        Assert.Equal("ON", Label("Music").text);
        Assert.Equal("VERSION 1.0", Game.Find<Text>("Version").text);

        Game.Run("tap Music", "tap Sounds");
        Assert.Equal("OFF", Label("Music").text);
        Assert.Equal("Toggle Off", Game.Find<Animator>("Sounds").State());
        Assert.False(AppManager.Instance.musicSource.isPlaying);
        // The clip is cleared so the next assert can show that, with sounds off, the taps play no
        // sound.
        GameController.Instance.audioSource.clip = null;
        Game.Run("tap Haptics", "tap Music");
        Assert.Null(GameController.Instance.audioSource.clip);
        Assert.Equal("OFF", Label("Haptics").text);
        Assert.Equal("Toggle On", Game.Find<Animator>("Music").State());
        Assert.True(AppManager.Instance.musicSource.isPlaying);

        // Going back leaves the page up at 0.6 s and removes it by 0.8 s, with the camera back
        // near x = 0.
        Game.Run("tap Settings Back", "wait 0.6");
        Assert.NotNull(GameObject.Find("Settings Page"));
        Game.Run("wait 0.2");
        Assert.Null(GameObject.Find("Settings Page"));
        Assert.NotNull(GameObject.Find("Level"));
        Assert.NotNull(GameObject.Find("Menu"));
        Assert.InRange(Camera.main.transform.position.x, 0f, 0.5f);

        // The toggles survive a quit and restart: music on, sounds and haptics off.
        Game.Run("quit");
        Game.Start(freshSave: false);
        Game.Run("tap Settings Button");
        Assert.Equal("ON", Label("Music").text);
        Assert.Equal("OFF", Label("Sounds").text);
        Assert.Equal("OFF", Label("Haptics").text);
    }

    [Fact]
    public void SocialRewardIsPaidOnce()
    {
        Game.Start();
        // Tapping Twitter opens its URL and leaves the app.
        string log = Game.Run("tap Settings Button", "tap Twitter");
        Assert.Contains("OpenURL: twitter://", log);
        Assert.Contains("FB.LogAppEvent: Press Twitter", log);
        Assert.True(Engine.awayFromApp);
        // The 50-coin reward is paid between 1.2 and 1.3 s after leaving, taking 100 coins to 150.
        Game.Run("wait 1.2");
        Assert.Equal(100, AppManager.Instance.coinCount);
        Game.Run("wait 0.1");
        Assert.Equal(150, AppManager.Instance.coinCount);
        Assert.Equal("CoinSound", GameController.Instance.audioSource.clip.name);
        Assert.Equal("DONE", Label("Twitter").text);
        Assert.Equal(TextAnchor.MiddleCenter, Label("Twitter").alignment);
        Assert.Null(GameObject.Find("Twitter").transform.Find("Coin"));
        Assert.Equal("+50", Label("Facebook").text);

        // A second Twitter tap pays nothing, while Facebook adds its own 50, taking the total to
        // 200.
        log = Game.Run("tap Twitter", "wait 1.5", "tap Facebook", "wait 1.5", "tap Logo");
        Assert.Equal(200, AppManager.Instance.coinCount);
        Assert.Equal("DONE", Label("Facebook").text);
        Assert.Null(GameObject.Find("Facebook").transform.Find("Coin"));
        Assert.Contains("OpenURL: https://torretrostudios.example\nFB.LogAppEvent: Press Torretro", log);
    }

    [Fact]
    public void ResetAsksThenWipesTheSave()
    {
        Game.Start();
        // The first tap only asks for confirmation, and the coins stay at 150.
        Game.Run("tap Settings Button", "tap Twitter", "wait 1.5", "tap Reset Progress");
        Assert.Equal("TAP TO CONFIRM RESET", Game.Text("Reset Progress", "Text"));
        Assert.Equal(150, AppManager.Instance.coinCount);

        // The second tap wipes the coins and the saved Twitter reward.
        Assert.Contains("RESET", Game.Run("tap Reset Progress"));
        Assert.Equal(0, AppManager.Instance.coinCount);
        Assert.Equal(0, PlayerPrefs.GetInt("Twitter"));
        Game.Run("wait 2");
        // The wipe also forgot the sheet's version, so its free coins come again.
        Assert.Contains("Coin Count: 100\nLevel: LEVEL 1\n", Host.Screen());
    }

    [Fact]
    public void RemoveAdsIsDeclinedUnlessTheStorePays()
    {
        Game.Start();
        // A purchase fails by default.
        Assert.Contains("OnPurchaseFailed", Game.Run("tap Settings Button", "tap Remove Ads"));
        Assert.Equal("REMOVE ADS", Game.Text("Remove Ads", "Text"));
        Assert.False(AppManager.Instance.adsDisabled);

        // Only after PayNextPurchase does the store pay. The ads-disabled state then survives a
        // restart.
        UnityPurchasing.PayNextPurchase();
        Assert.Contains("ProcessPurchase: PASS", Game.Run("tap Remove Ads"));
        Assert.Equal("PURCHASED", Game.Text("Remove Ads", "Text"));
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Game.Run("tap Restore", "quit"));
        Game.Start(freshSave: false);
        Assert.True(AppManager.Instance.adsDisabled);
    }
}
