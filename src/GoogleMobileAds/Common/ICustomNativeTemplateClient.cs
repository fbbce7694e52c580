using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Platform side of one loaded custom template ad. Assets are looked up by string key;
    /// GetAvailableAssetNames lists the keys.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Returns the ID of the template.
        /// </summary>
        /// 
        /// <returns>The template ID.</returns>
        string GetTemplateId();

        /// <summary>
        /// Returns the UTF-8 encoded Image asset with the given key as a byte array.
        /// </summary>
        /// 
        /// <param name="key">The key to identify the asset.</param>
        /// 
        /// <returns>The UTF-8 encoded Image.</returns>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Return the list of available asset names.
        /// </summary>
        /// 
        /// <returns>The list of asset names.</returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Returns the UTF-8 encoded string with the given key.
        /// </summary>
        /// 
        /// <param name="key">The key to identify the asset.</param>
        /// 
        /// <returns>The UTF-8 string.</returns>
        string GetText(string key);

        /// <summary>
        /// Reports a click on the named asset to the ad SDK.
        /// </summary>
        void PerformClick(string assetName);

        /// <summary>
        /// Records a single impression on the NativeCustomTemplateAd.
        /// </summary>
        void RecordImpression();
    }
}
