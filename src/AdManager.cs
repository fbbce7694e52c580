/*
 * Loads and shows Google Mobile Ads interstitial, rewarded video and bottom banner ads, choosing
 * ad unit ids by platform, and pauses and resumes AppManager's music around each full-screen ad.
 * Start initializes the SDK and, unless AppManager reports ads disabled, requests all three
 * formats and starts the interstitial delay timer. A failed load retries after two seconds, and a
 * closed full-screen ad is requested again right away. Rewarded video results are recorded by SDK
 * events and settled later in Update, which tells GameController to grant or cancel the reward.
 * isShowingAd, bannerActive and rewardVideoAdIsLoaded are public state that other scripts can
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several AdManager objects exist, the last one to wake wins.
    /// </summary>
    public static AdManager Instance;

    public string appIdIOS;
    public string appIdAndroid;
    public string interstialIdIOS;
    public string interstialIdAndroid;
    public string rewardVideoAdIdIOS;
    public string rewardVideoAdIdAndroid;
    public string bannerAdIdIOS;
    public string bannerAdIdAndroid;

    public string[] testDeviceIds;

    /// <summary>
    /// Seconds that must pass after start, or after an interstitial closes, before the next
    /// interstitial may show; every analytics event also reports it.
    /// </summary>
    public float timeBetweenInterstitials;

    //https://firebase.google.com/docs/admob/unity/interstitial
    private GoogleMobileAds.Api.InterstitialAd interstitial;
    //https://firebase.google.com/docs/admob/unity/rewarded-video
    private GoogleMobileAds.Api.RewardBasedVideoAd rewardVideo;
    //https://firebase.google.com/docs/admob/unity/banner
    private GoogleMobileAds.Api.BannerView bannerView;

    /// <summary>
    /// 0 for iOS, 1 for Android and 2 for any other platform; every request uses it to pick which
    /// id field to send.
    /// </summary>
    private int currentOS;

    /// <summary>
    /// Set false when a rewarded video opens and true on the SDK's reward event; it is read when
    /// the close is settled.
    /// </summary>
    private bool finishedRewardVideoAd;

    public bool isShowingAd;
    public bool bannerActive;

    private bool timeForInterstitial;
    public bool rewardVideoAdIsLoaded;

    public int rewardAmount;

    /// <summary>
    /// Set by the close event and consumed by Update, which runs the close handling once and then
    /// clears the flag.
    /// </summary>
    private bool videoIsClosed;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // When the device is offline at start there is no SDK initialization and no request, so
        // every ad field stays null.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        // Example: on an Android device this yields 1, so ids come from the Android fields; in the
        // Editor it yields 2, and the literal "unexpected_platform" string is sent as the id.
        currentOS = Application.platform == RuntimePlatform.IPhonePlayer ? 0 : Application.platform == RuntimePlatform.Android ? 1 : 2;

        GoogleMobileAds.Api.MobileAds.Initialize(currentOS == 0 ? appIdIOS : currentOS == 1 ? appIdAndroid : "unexpected_platform");

        if (AppManager.Instance.adsDisabled == false)
        {
            RequestInterstitial();
            RequestRewardVideo();
            RequestBanner();

            // The timer starts with the flag false, so no interstitial can show until
            // timeBetweenInterstitials seconds after start.
            StartInterstitialTimer();
        }
    }

    private void RequestInterstitial()
    {
        string adId = currentOS == 0 ? interstialIdIOS : currentOS == 1 ? interstialIdAndroid : "unexpected_platform";
        // Only one interstitial is kept, so the old one is destroyed before the field is
        // overwritten, and handlers are attached to each new object.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new GoogleMobileAds.Api.InterstitialAd(adId);

        interstitial.OnAdLoaded += InterstitialLoaded;
        interstitial.OnAdFailedToLoad += InterstitialFailedToLoad;
        interstitial.OnAdOpening += InterstitialOpened;
        interstitial.OnAdClosed += InterstitialClosed;
        interstitial.OnAdLeavingApplication += InterstitialQuitApp;

        GoogleMobileAds.Api.AdRequest.Builder adBuilder = new GoogleMobileAds.Api.AdRequest.Builder();
        // Every id in testDeviceIds is registered on the request; an empty array adds none.
        foreach (string id in testDeviceIds)
        {
            adBuilder.AddTestDevice(id);
        }
        GoogleMobileAds.Api.AdRequest adRequest = adBuilder.Build();
        interstitial.LoadAd(adRequest);
    }

    private void StartInterstitialTimer()
    {
        timeForInterstitial = false;
        // Invoke finds TimerDone by its name string, so renaming TimerDone breaks the timer
        // without a compile error. Example: with a value of 30, the flag turns true 30 seconds
        // later.
        Invoke("TimerDone", timeBetweenInterstitials);
    }

    private void TimerDone()
    {
        timeForInterstitial = true;
    }

    public void AttemptInterstitial()
    {
        // Shows only when an ad is loaded and the delay has passed; otherwise the call does
        // nothing and the game carries on. With ads removed at start no interstitial exists.
        if (interstitial == null)
        {
            return;
        }
        if (interstitial.IsLoaded())
        {
            if (timeForInterstitial)
            {
                ShowInterstitial();
            }
        }
        else
        {
            print("No Interstitial Available");
        }
    }

    private void ShowInterstitial()
    {
        PauseMusic();
        interstitial.Show();
    }

    public void InterstitialLoaded(System.Object sender, System.EventArgs args)
    {
    }

    public void InterstitialFailedToLoad(System.Object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        // TryInterstitialAgain waits two seconds and then builds a fresh interstitial; repeated
        // failures keep retrying with no limit.
        StartCoroutine(TryInterstitialAgain());
    }

    private IEnumerator<WaitForSeconds> TryInterstitialAgain()
    {
        yield return new WaitForSeconds(2);
        RequestInterstitial();
    }

    public void InterstitialOpened(System.Object sender, System.EventArgs args)
    {
        isShowingAd = true;
        PauseMusic();
    }

    public void InterstitialClosed(System.Object sender, System.EventArgs args)
    {
        isShowingAd = false;
        // A shown interstitial is not reused: a new one is requested and the delay restarts before
        // the next one may show.
        RequestInterstitial();
        StartInterstitialTimer();
        UnpauseMusic();

        // bannerView is only set when ads were enabled and the device was online at start, and is
        // cleared when the banner is destroyed.
        if (bannerView != null)
        {
            bannerView.Show();
        }

    }

    public void InterstitialQuitApp(System.Object sender, System.EventArgs args)
    {

    }





    #region Reward Video Ad

    public void RequestRewardVideo()
    {
        string adId = currentOS == 0 ? rewardVideoAdIdIOS : currentOS == 1 ? rewardVideoAdIdAndroid : "unexpected_platform";
        // The rewarded video object is one shared SDK instance, so every request gets the same
        // object back.
        rewardVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;

        // Removing each handler before adding it keeps exactly one subscription per event across
        // repeated requests; without this, every reload would add another copy, and one failure
        // would start several retry coroutines.
        rewardVideo.OnAdRewarded -= RewardVideoAdRewarded;
        rewardVideo.OnAdClosed -= RewardVideoAdClosed;
        rewardVideo.OnAdOpening -= RewardVideoAdOpened;
        rewardVideo.OnAdFailedToLoad -= RewardVideoAdFailedToLoad;
        rewardVideo.OnAdLoaded -= RewardVideoAdLoaded;

        rewardVideo.OnAdRewarded += RewardVideoAdRewarded;
        rewardVideo.OnAdClosed += RewardVideoAdClosed;
        rewardVideo.OnAdOpening += RewardVideoAdOpened;
        rewardVideo.OnAdFailedToLoad += RewardVideoAdFailedToLoad;
        rewardVideo.OnAdLoaded += RewardVideoAdLoaded;

        GoogleMobileAds.Api.AdRequest.Builder adBuilder = new GoogleMobileAds.Api.AdRequest.Builder();
        foreach (string id in testDeviceIds)
        {
            adBuilder.AddTestDevice(id);
        }
        GoogleMobileAds.Api.AdRequest adRequest = adBuilder.Build();


        // Unlike the other two formats, the rewarded video gets its ad unit id in LoadAd rather
        // than in a constructor.
        rewardVideo.LoadAd(adRequest, adId);
    }

    public void AttemptRewardVideoAd()
    {
        // When no video is ready, GameController.NoVideoAd is called at once.
        if (rewardVideo != null && rewardVideo.IsLoaded())
        {
            ShowRewardVideoAd();
        }

        else
        {
            print("No Reward Video Ad Available");

            GameController.Instance.NoVideoAd();
        }

    }

    private void ShowRewardVideoAd()
    {
        rewardVideo.Show();
    }

    public void RewardVideoAdLoaded(System.Object sender, System.EventArgs args)
    {
        rewardVideoAdIsLoaded = true;
    }

    public void RewardVideoAdOpened(System.Object sender, System.EventArgs args)
    {
        // The loaded flag drops as soon as a video starts and stays false until the next load
        // event.
        rewardVideoAdIsLoaded = false;

        isShowingAd = true;

        // Clearing this means a reward from an earlier video cannot count; only this video's
        // reward event can mark it finished.
        finishedRewardVideoAd = false;

        PauseMusic();

    }

    public void RewardVideoAdClosed(System.Object sender, System.EventArgs args)
    {
        // Only a flag is set here, so the reward decision is made in Update and not inside the SDK
        // callback.
        videoIsClosed = true;
    }

    private void VideoHasClosed()
    {
        isShowingAd = false;

        // The next video is requested before the reward decision, which reads only
        // finishedRewardVideoAd and so is not affected by it.
        RequestRewardVideo();

        // A video closed without its reward event counts as canceled; one that fired the event
        // grants the reward through GameController.
        if (finishedRewardVideoAd == false)
        {
            RewardVideoAdCanceled();
        }

        else
        {
            GiveReward();
        }


        UnpauseMusic();
    }

    private void RewardVideoAdCanceled()
    {
        GameController.Instance.VideoAdCanceled();

    }


    private void GiveReward()
    {
        GameController.Instance.GiveVideoAdReward();
    }

    public void RewardVideoAdRewarded(System.Object sender, GoogleMobileAds.Api.Reward args)
    {
        finishedRewardVideoAd = true;
    }

    public void RewardVideoAdFailedToLoad(System.Object sender, System.EventArgs args)
    {
        // Rewarded videos use the same two-second retry with no limit that interstitials use.
        StartCoroutine(TryVideoAdAgain());
    }

    private IEnumerator<WaitForSeconds> TryVideoAdAgain()
    {
        yield return new WaitForSeconds(2);
        RequestRewardVideo();
    }

    #endregion

    #region Banners 

    private void RequestBanner()
    {
        string adId = currentOS == 0 ? bannerAdIdIOS : currentOS == 1 ? bannerAdIdAndroid : "unexpected_platform";

        if (bannerView != null)
        {
            bannerView.Destroy();
        }
        // The banner uses the standard AdSize.Banner and sits at the bottom of the screen.
        bannerView = new GoogleMobileAds.Api.BannerView(adId, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);
        GoogleMobileAds.Api.AdRequest.Builder adBuilder = new GoogleMobileAds.Api.AdRequest.Builder();
        foreach (string id in testDeviceIds)
        {
            adBuilder.AddTestDevice(id);
        }
        GoogleMobileAds.Api.AdRequest adRequest = adBuilder.Build();


        // Each retry destroys the failed BannerView and makes a new one, and the handlers are
        // attached to that new object before LoadAd, so a load that finishes at once still
        // reaches BannerLoaded.
        bannerView.OnAdLoaded += BannerLoaded;
        bannerView.OnAdFailedToLoad += BannerFailedToLoad;

        bannerView.LoadAd(adRequest);

    }

    public void DestoryBanner()
    {
        if (bannerView == null)
        {
            return;
        }

        bannerView.Destroy();
        // Clearing the field makes GetBannerSize return zero and keeps InterstitialClosed from
        // showing the banner again.
        bannerView = null;

        bannerActive = false;
    }

    public void BannerLoaded(System.Object sender, System.EventArgs args)
    {
        // bannerActive becomes true only on a successful load and false only in DestoryBanner.
        bannerActive = true;

        print("Loaded Banner");
        print("Banner size: " + bannerView.GetWidthInPixels() + " " + bannerView.GetHeightInPixels());
    }

    public void BannerFailedToLoad(System.Object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args)
    {
        print("Banner failed to load: " + args.Message);

        StartCoroutine(TryBannerAgain());
    }

    private IEnumerator<WaitForSeconds> TryBannerAgain()
    {
        yield return new WaitForSeconds(2);
        RequestBanner();
    }

    public Vector2 GetBannerSize()
    {
        // Sizes are in pixels and read from bannerView; with no banner the size is zero.
        if (bannerView == null)
        {
            return Vector2.zero;
        }
        return new Vector2(bannerView.GetWidthInPixels(), bannerView.GetHeightInPixels());
    }



    #endregion




    #region Misc

    private void PauseMusic()
    {
        // Only music that is playing gets paused, so the two calls per interstitial, from
        // ShowInterstitial and InterstitialOpened, do nothing extra.
        if (AppManager.Instance.musicSource.isPlaying)
        {
            AppManager.Instance.musicSource.Pause();
        }

    }

    private void UnpauseMusic()
    {
        // Music resumes whenever musicDisabled is false, even if it was not playing before the ad.
        if (AppManager.Instance.musicDisabled == false)
        {
            AppManager.Instance.musicSource.UnPause();
        }
    }

    #endregion


    private void Update()
    {
        // The close handling runs here, inside Unity's frame loop, and the flag is cleared
        // afterwards so each close is handled once.
        if (videoIsClosed)
        {
            VideoHasClosed();
            videoIsClosed = false;
        }
    }
}
