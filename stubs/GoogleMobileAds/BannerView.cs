// Stand-in for the Google Mobile Ads SDK's banner: always filled; logs Show and Destroy.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly AdSize size;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            size = adSize;
        }

        public void LoadAd(AdRequest request)
        {
            MobileAds.EndLoad(this, !MobileAds.noFill, OnAdLoaded, OnAdFailedToLoad);
        }

        public void Show()
        {
            Debug.Log("Banner shown");
        }

        public void Destroy()
        {
            Debug.Log("Banner destroyed");
        }

        public float GetWidthInPixels()
        {
            // Gives the banner's dp width, 320, unscaled; the real SDK returns screen pixels.
            return size.width;
        }

        public float GetHeightInPixels()
        {
            return size.height;
        }
    }
}
