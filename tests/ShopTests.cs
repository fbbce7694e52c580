/*
 * Checks the shop page through scripted input: `Game.Start` or `Game.StartWith` sets up a run,
 * `Game.Run` plays tap, drag, wait and quit commands and returns a log, and the assertions read UI
 * texts, scene objects and `AppManager` or `GameController` state. The first test buys a lock and
 * then restarts from the saved state. The second seeds 500 coins and covers the key, the
 * scroller's focus, the back-button timing and reopening the page.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Reads the material name on the first child's SpriteRenderer; an unbought lock shows
    /// "Silhouette" and a bought one shows "Default".
    /// </summary>
    static string Material(string item)
    {
        return GameObject.Find(item).transform.GetChild(0).GetComponent<SpriteRenderer>().material.name;
    }

    [Fact]
    public void BuyingTakesThePriceOnlyWithEnoughCoins()
    {
        Game.Start();
        // The wait lets the camera reach x ≈ -30, where the shop sits, before the level is checked
        // as gone.
        Game.Run("tap Shop Button", "wait 1");
        Assert.InRange(Camera.main.transform.position.x, -30f, -29.9f);
        Assert.Null(GameObject.Find("Level"));
        Assert.Equal("1 / 10", Game.Text("Locks Count"));
        Assert.Equal("1 / 10", Game.Text("Keys Count"));
        Assert.Equal("50", Game.Text("Lock Button", "Price"));
        Assert.Equal("COINS IN CHEST: 30 x MULTIPLIER", Game.Text("Lock Button", "CPU"));
        Assert.Equal("100", Game.Text("Key Button", "Price"));
        Assert.Equal("COINS MULTIPLIER: 2X (MAX: 5X)", Game.Text("Key Button", "CPU"));
        Assert.Equal("Silhouette", Material("Lock2"));

        // With 100 starting coins, the 50-coin lock leaves 50 and raises the count from 1 to 2.
        Assert.Contains("FB.LogAppEvent: Bought Lock", Game.Run("tap Lock Button"));
        Assert.Equal(50, AppManager.Instance.coinCount);
        Assert.Equal("Default", Material("Lock2"));
        Assert.Equal("2 / 10", Game.Text("Locks Count"));
        Assert.Equal("OWNED", Game.Text("Lock Button", "Owned"));
        Assert.False(GameObject.Find("Lock Button").transform.Find("Price").gameObject.activeSelf);

        // The key costs 100, so 50 coins can't buy it; the count stays 1 / 10 and no coins are
        // taken.
        Game.Run("tap Key Button");
        Assert.Equal(50, AppManager.Instance.coinCount);
        Assert.Equal("1 / 10", Game.Text("Keys Count"));

        // The scroller is gone after 0.2 s while the page stays; after 0.6 s more, the page is
        // gone and the level is back.
        Game.Run("tap Shop Back", "wait 0.2");
        Assert.Null(GameObject.Find("Lock Scroller"));
        Assert.NotNull(GameObject.Find("Shop Page"));
        Game.Run("wait 0.6");
        Assert.Null(GameObject.Find("Shop Page"));
        Assert.NotNull(GameObject.Find("Level"));
        Assert.Null(GameObject.Find("New"));

        Game.Run("quit");
        // With freshSave false, the run reloads saved prefs, so the lock and the 50 coins must
        // persist.
        Game.Start(freshSave: false);
        Assert.Equal(2, AppManager.Instance.lastLockBought);
        Assert.Equal(50, AppManager.Instance.coinCount);
    }

    [Fact]
    public void KeyResetsTheMultiplierAndADragMovesTheFocus()
    {
        // Seeding 500 coins makes every price affordable, so any refusal below comes from purchase
        // order.
        Game.StartWith(("CoinCount", 500));
        Game.Run("tap Shop Button", "tap Key Button");
        Assert.Equal(500, AppManager.Instance.coinCount);
        Assert.Equal(2f, GameController.Instance.currentMultiplier);
        Assert.Equal("2 / 10", Game.Text("Keys Count"));

        // A 300-unit drag left, then 2 s to settle, moves the focus one lock on, to Lock3.
        Game.Run("drag -300 Lock Scroller", "wait 2");
        Assert.Equal("Lock3", Game.Find<ScrollController>("Lock Scroller").closestChild.name);
        Assert.Equal("BUY PREVIOUS FIRST", Game.Text("Lock Button", "Owned"));
        // Lock3 needs Lock2 first, so the tap logs no purchase and changes no count or coins.
        Assert.DoesNotContain("Bought Lock", Game.Run("tap Lock Button"));
        Assert.Equal(500, AppManager.Instance.coinCount);
        Assert.Equal("1 / 10", Game.Text("Locks Count"));
        Assert.Equal(1, AppManager.Instance.lastLockBought);
        Game.Run("drag 300 Lock Scroller", "wait 2");
        Assert.Equal("Lock2", Game.Find<ScrollController>("Lock Scroller").closestChild.name);
        Assert.Equal("50", Game.Text("Lock Button", "Price"));
        Assert.Equal("Scroll", GameController.Instance.audioSource.clip.name);

        Game.Run("tap Shop Back", "wait 1");
        Assert.NotNull(GameObject.Find("New"));
        Game.Run("tap Settings Button", "tap Settings Back", "tap Shop Button", "wait 1");
        Assert.NotNull(GameObject.Find("Shop Page"));
        Assert.Null(GameObject.Find("Level"));
        Game.Run("tap Shop Back", "wait 0.3", "tap Shop Button", "wait 1");
        // Reopening 0.3 s after leaving must not leave two shop pages in the scene.
        Assert.Single(Engine.SceneObjects(), g => g.name == "Shop Page");
        Assert.NotNull(GameObject.Find("Lock Scroller"));
    }
}
