// Stand-in for the Google Mobile Ads SDK entry point: logs Initialize; a test may turn off fill.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        internal static bool noFill;

        public static void Initialize(string appId)
        {
            Debug.Log("MobileAds.Initialize: " + appId);
        }

        // For tests only: while set, every LoadAd fails with "No fill".
        public static void SetNoFill(bool noFill)
        {
            MobileAds.noFill = noFill;
        }

        // Ends a load at once: OnAdLoaded when filled, else OnAdFailedToLoad "No fill".
        internal static void EndLoad(object ad, bool filled, EventHandler<EventArgs> onLoaded, EventHandler<AdFailedToLoadEventArgs> onFailed)
        {
            if (filled)
            {
                onLoaded?.Invoke(ad, EventArgs.Empty);
            }
            else
            {
                onFailed?.Invoke(ad, new AdFailedToLoadEventArgs { Message = "No fill" });
            }
        }
    }
}
