// Stand-in for the Google Mobile Ads SDK's reward video: always filled; Show plays it through at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        private static bool skipNext;
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        private RewardBasedVideoAd()
        {
        }

        // For tests only: the next Show closes without a reward, as when the player skips.
        public static void SkipNextVideo()
        {
            skipNext = true;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = !MobileAds.noFill;
            MobileAds.EndLoad(this, loaded, OnAdLoaded, OnAdFailedToLoad);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            bool skipped = skipNext;
            skipNext = false;
            Debug.Log(skipped ? "Reward video skipped" : "Reward video shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            if (!skipped)
            {
                OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 });
            }
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
