namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Interface for the Mobile Ads SDK client.
    /// </summary>
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Takes the app ID; call before other ad requests.
        /// </summary>
        void Initialize(string appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }
}
