namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Types of native ads that can be loaded.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// Custom templates are the only type that can be requested.
        /// </summary>
        CustomTemplate = 0
    }
}
