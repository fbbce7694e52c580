/*
 * Checks what follows a missed shot. A reward-video continue rebuilds the same key and lock set.
 * Retry, a skipped video, a countdown left to run out, no ad fill and disabled ads each restart
 * the level or show the retry screen instead. Each test drives the game with Game's typed commands
 * and then looks up scene objects by name.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissTests
{
    /// <summary>
    /// A restarted level shows the menu again, puts its first progress dot back to a ring and sets
    /// the multiplier back to 1.
    /// </summary>
    static void AssertLevelRestarted()
    {
        Assert.NotNull(GameObject.Find("Menu"));
        Assert.Equal("Ring", Game.Dot(0));
        Assert.Equal(1f, GameController.Instance.currentMultiplier);
    }

    [Fact]
    public void ContinueAfterAMissRebuildsTheSameSet()
    {
        Game.StartWith(("LastLockBought", 10), ("LastKeyBought", 10));
        // Opens the first lock, then records the second set's key and lock names, the lock's
        // colour and the multiplier, so the continued set can be compared against them.
        Game.Run("tap Menu Background", "wait 2", "tap", "wait 2.5");
        Transform set = GameObject.Find("Set").transform;
        string keyName = set.GetChild(0).name;
        string lockName = set.GetChild(1).name;
        Color color = set.GetChild(1).Find("Bottom").GetComponent<SpriteRenderer>().color;
        float multiplier = GameController.Instance.currentMultiplier;

        // Aiming at 2 makes the shot miss. One second later the retry screen is not up yet and the
        // countdown reads 8.
        Game.Run("aim 2", "tap", "wait 1");
        Assert.Null(GameObject.Find("Retry"));
        Text count = GameObject.Find("Comblock").transform.Find("Text").GetComponent<Text>();
        Assert.Equal("8", count.text);
        // The countdown drops from 8 to 5 after 2.5 more seconds and to 3 after 2 more. Its green
        // channel goes from 1 to 0 as it runs low.
        Game.Run("wait 2.5");
        Assert.NotNull(GameObject.Find("Retry"));
        Assert.Equal("5", count.text);
        Assert.Equal(1f, count.color.g);
        Game.Run("wait 2");
        Assert.Equal("3", count.text);
        Assert.Equal(0f, count.color.g);

        // After the continue the rebuilt set must keep the same names, colour and multiplier, and
        // the second progress dot shows Circle.
        Assert.Contains("Reward video shown", Game.Run("tap Continue", "wait 0.5"));
        set = GameObject.Find("Set").transform;
        Assert.Equal(keyName, set.GetChild(0).name);
        Assert.Equal(lockName, set.GetChild(1).name);
        Assert.Equal(color.r, set.GetChild(1).Find("Bottom").GetComponent<SpriteRenderer>().color.r);
        Assert.Equal(multiplier, GameController.Instance.currentMultiplier);
        Assert.Equal("Circle", Game.Dot(1));

        // Opening the last lock reaches level 2 and leaves more than 100 coins.
        Game.Run("tap", "wait 6");
        Assert.Contains("Level: LEVEL 2\n", Host.Screen());
        Assert.True(AppManager.Instance.coinCount > 100);
    }

    [Fact]
    public void MissWithoutAContinueRetriesTheLevel()
    {
        Game.Start();
        Game.Run("tap Menu Background", "wait 2", "aim 2", "tap", "wait 1");
        Assert.NotNull(GameObject.Find("Retry Screen(Clone)"));
        Assert.Equal("LoseSound", GameController.Instance.audioSource.clip.name);
        Game.Run("tap Retry", "wait 0.5");
        Assert.Null(GameObject.Find("Retry Screen(Clone)"));
        AssertLevelRestarted();

        Game.MissAfterTwoLocks();
        // The next reward video is skipped, so Continue pays no reward and the level restarts.
        RewardBasedVideoAd.SkipNextVideo();
        Assert.Contains("Reward video skipped", Game.Run("tap Continue", "wait 0.5"));
        AssertLevelRestarted();

        Game.MissAfterTwoLocks();
        // Waiting out the countdown without tapping also restarts the level, and no Fail Screen
        // stays behind.
        Game.Run("wait 9");
        Assert.Null(GameObject.Find("Fail Screen(Clone)"));
        AssertLevelRestarted();

        // With no ad fill the banner is destroyed at the miss and Continue finds no video. The
        // finally turns fill back on so the later steps see ads again.
        MobileAds.SetNoFill(true);
        try
        {
            Game.Start();
            Assert.Contains("Banner destroyed", Game.MissAfterTwoLocks());
            Assert.Contains("No Reward Video Ad Available", Game.Run("tap Continue", "wait 0.5"));
            AssertLevelRestarted();
        }
        finally
        {
            MobileAds.SetNoFill(false);
        }

        // With ads disabled, a miss still brings up the retry screen.
        Game.StartWith(("AdsDisabled", 1));
        Game.MissAfterTwoLocks();
        Assert.NotNull(GameObject.Find("Retry Screen(Clone)"));
    }
}
