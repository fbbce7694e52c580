/*
 * Plays levels from the menu. One level is played through its keys, locks, camera climb, reward
 * chest and leaderboards. Other tests check interstitial timing with and without ad removal, and
 * how many progress dots a level shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    [Fact]
    public void OneLevelPlayedThroughFromTheMenu()
    {
        Game.Start();
        Game.Run("tap Menu Background", "wait 0.5");
        Assert.Null(GameObject.Find("Menu"));
        // The tap that leaves the menu also fires the first shot, which lands in Lock1 and sets it
        // unlocking.
        Assert.Equal(1, AppManager.Instance.shotCount);
        Assert.Equal("Bottom", GameObject.Find("Key1").transform.parent.name);
        Assert.Equal("Unlock", Game.Find<Animator>("Lock1").State());
        Assert.Equal("Circle", Game.Dot(0));
        Assert.Equal("Ring", Game.Dot(1));
        Assert.Contains("Mult: 1.3X<size=40> / 2X</size>\n", Host.Screen());

        Game.Run("wait 1.5");
        // After 1.5 s the camera has climbed to between 15.5 and 16. Each of the first three
        // bricks must stay within 13 units of it.
        float cameraY = Camera.main.transform.position.y;
        Assert.InRange(cameraY, 15.5f, 16f);
        foreach (Transform brick in new[] { 0, 1, 2 }.Select(i => GameObject.Find("Bricks").transform.GetChild(i)))
        {
            Assert.InRange(brick.position.y, cameraY - 13, cameraY + 13);
        }

        Game.Run("tap", "wait 2");
        string reward = Game.Text("Text");
        Assert.Equal("+30", reward);
        Game.Run("tap", "wait 3.2");
        Assert.Equal("Chest Wiggle", Game.Find<Animator>("Chest").State());
        // The 30-coin reward on top of the starting 100 gives 130.
        Assert.Equal(130, AppManager.Instance.coinCount);
        Assert.Equal("Coin Count Slam", Game.Find<Animator>("Coins").State());

        string log = Game.Run("wait 1", "tap Leaderboards Button");
        Assert.Contains("Level: LEVEL 2\n", Host.Screen());
        Assert.NotNull(GameObject.Find("Menu"));
        Assert.Equal("Ring", Game.Dot(0));
        // The leaderboards print each board's best: level 2 reached, 3 unlocks and 130 coins.
        Assert.Contains("lockshot_highestlevel: 2\nlockshot_mostunlocks: 3\nlockshot_richest: 130\n", log);
        Assert.Contains("FB.LogAppEvent: Level Reached", log);
    }

    [Fact]
    public void InterstitialWhenDueAndNoneWithAdsRemoved()
    {
        Game.Start();
        // Waiting 30 seconds makes an interstitial due, so finishing a level shows one followed by
        // the banner.
        Game.Run("wait 30");
        Assert.Contains("Interstitial shown\nBanner shown\n", Game.PlayLevel(3));

        Game.StartWith(("AdsDisabled", 1));
        Game.Run("wait 30");
        string log = Game.PlayLevel(3);
        Assert.DoesNotContain("Interstitial shown", log);
        Assert.Contains("Level: LEVEL 2\n", Host.Screen());
    }

    [Fact]
    public void LevelsFromFourHaveFourLocksAndFromElevenFive()
    {
        // Level 4 shows a fourth progress dot but not a fifth. Level 11 shows the fifth.
        Game.StartWith(("CurrentLevel", 4));
        Assert.True(GameObject.Find("Progress").transform.GetChild(3).gameObject.activeSelf);
        Assert.False(GameObject.Find("Progress").transform.GetChild(4).gameObject.activeSelf);
        Game.StartWith(("CurrentLevel", 11));
        Assert.True(GameObject.Find("Progress").transform.GetChild(4).gameObject.activeSelf);
    }
}
