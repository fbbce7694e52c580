/*
 * Serves a local remote-config sheet and checks how the game applies it. Free coins are granted
 * once for each sheet version. The sheet also sets ads on or off, the interstitial interval and
 * the multiplier increment, and its decimals are read the same under a comma-decimal culture. With
 * no sheet the game falls back to its defaults.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class SheetTests
{
    [Fact]
    public void FreeCoinsOncePerVersionAndAdsOffBySheet()
    {
        string folder = Path.Combine(Path.GetTempPath(), "sheet-" + Guid.NewGuid());
        string sheet = Path.Combine(folder, "remote-config", "Config.csv");
        Directory.CreateDirectory(Path.GetDirectoryName(sheet));
        string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
        // WWW replaces the docs.google.com prefix of each request URL with the local server's
        // address, so the game fetches this folder's sheet.
        Environment.SetEnvironmentVariable("WWW_REDIRECT", "https://docs.google.com " + SheetServer.Start(folder));
        try
        {
            File.WriteAllText(sheet, "Spreadsheet Version,Free Coins,Ads Enabled,Time Between Ads,Multiplier Increment\n7,250,TRUE,20,1\n");
            Assert.Contains("Spreadsheet Handled. 5 Columns and 2 Rows.", Game.Start());
            Assert.Contains("Coin Count: 250\n", Host.Screen());
            Assert.Equal(20f, AdManager.Instance.timeBetweenInterstitials);
            Game.Run("tap Menu Background", "wait 1");
            // With an increment of 1, one opened lock takes the multiplier from 1 to 2.
            Assert.Equal(2f, GameController.Instance.currentMultiplier);
            Game.Run("quit");
            // Restarting with the same version 7 grants no more coins.
            Game.Start(freshSave: false);
            Assert.Equal(250, AppManager.Instance.coinCount);

            // Version 8 grants 250 more, making 500. It also turns ads off, so the banner is
            // destroyed and a miss goes straight to the retry screen.
            File.WriteAllText(sheet, "Spreadsheet Version,Free Coins,Ads Enabled,Time Between Ads,Multiplier Increment\n8,250,FALSE,20,1\nNotes");
            Game.Run("quit");
            Assert.Contains("Banner destroyed", Game.Start(freshSave: false));
            Assert.Equal(500, AppManager.Instance.coinCount);
            Game.MissAfterTwoLocks();
            Assert.NotNull(GameObject.Find("Retry Screen(Clone)"));

            CultureInfo culture = CultureInfo.CurrentCulture;
            // The German culture writes decimals with a comma, so 20.5 and 0.25 must still be read
            // correctly.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                File.WriteAllText(sheet, "Spreadsheet Version,Free Coins,Ads Enabled,Time Between Ads,Multiplier Increment\n9,0,TRUE,20.5,0.25");
                Game.Start();
                Assert.Equal(20.5f, AdManager.Instance.timeBetweenInterstitials);
                Assert.Equal(0.25f, AppManager.Instance.multiplierIncrement);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // Without a sheet nothing is handled, and the defaults apply: 30 s between
            // interstitials and an increment of 0.5.
            File.Delete(sheet);
            Assert.DoesNotContain("Spreadsheet Handled", Game.Start());
            Assert.Equal(0, AppManager.Instance.coinCount);
            Assert.Equal(30f, AdManager.Instance.timeBetweenInterstitials);
            Assert.Equal(0.5f, AppManager.Instance.multiplierIncrement);
        }
        finally
        {
            Environment.SetEnvironmentVariable("WWW_REDIRECT", redirect);
            Directory.Delete(folder, true);
        }
    }
}
