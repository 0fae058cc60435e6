#if UNITY_ANDROID || UNITY_IOS
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// A client used to obtain the custom native ad assets and perform actions on the ad. For
    /// information on the available assets, see the custom native templates section of the
    /// <a href="https://developers.google.com/admob">AdMob Help Center</a>.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        /// <summary>
        /// Returns the template ID.
        /// </summary>
        string GetTemplateId();

        /// <summary>
        /// Gets the image with the given key as a byte array. For example,
        /// `client.GetImageByteArray("MainImage")`.
        /// </summary>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets the list of available asset names.
        /// </summary>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets the string value for the given key. For example,
        /// `client.GetText("Headline")`.
        /// </summary>
        string GetText(string key);

        /// <summary>
        /// Performs the click action for the given asset name. For example,
        /// `client.PerformClick("MainImage")`.
        /// </summary>
        void PerformClick(string assetName);

        /// <summary>
        /// Records custom native ad impression.
        /// </summary>
        void RecordImpression();
    }
}
#endif
