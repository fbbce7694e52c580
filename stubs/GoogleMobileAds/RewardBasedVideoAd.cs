// Stand-in for the Google Mobile Ads SDK's reward video: always filled; Show plays it through at once.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd : FullScreenAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        private static bool skipNext;

        public event EventHandler<Reward> OnAdRewarded;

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
            Load();
        }

        public void Show()
        {
            bool skipped = skipNext;
            if (Open(skipped ? "Reward video skipped" : "Reward video shown"))
            {
                skipNext = false;
                if (!skipped)
                {
                    OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 });
                }
                Close();
            }
        }
    }
}
