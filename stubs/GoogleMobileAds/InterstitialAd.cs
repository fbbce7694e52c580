// Stand-in for the Google Mobile Ads SDK's interstitial: always filled; Show opens and closes it at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    // What the interstitial and the reward video share: a load, and a show that uses the ad up.
    public abstract class FullScreenAd
    {
        private bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        internal FullScreenAd()
        {
        }

        protected void Load()
        {
            loaded = !MobileAds.noFill;
            MobileAds.EndLoad(this, loaded, OnAdLoaded, OnAdFailedToLoad);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        // Opens a loaded ad: it must be loaded again before it can show once more.
        protected bool Open(string message)
        {
            if (!loaded)
            {
                return false;
            }
            loaded = false;
            Debug.Log(message);
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            return true;
        }

        protected void Close()
        {
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        // Nothing here leaves the app, so this event never fires.
        public event EventHandler<EventArgs> OnAdLeavingApplication
        {
            add { }
            remove { }
        }

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Load();
        }

        public void Show()
        {
            if (Open("Interstitial shown"))
            {
                Close();
            }
        }

        // Nothing native is held here, so there is nothing to release.
        public void Destroy()
        {
        }
    }
}
