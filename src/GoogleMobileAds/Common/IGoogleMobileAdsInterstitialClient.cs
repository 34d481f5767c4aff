#region

using GoogleMobileAds.Api;
using UnityEngine;

#endregion

namespace GoogleMobileAds.Common
{
    /// <summary>
    ///     IGoogleMobileAdsInterstitialClient defines an interface for an interstitial ad.
    /// </summary>
    internal interface IGoogleMobileAdsInterstitialClient
    {
        /// <summary>
        ///     Creates the interstitial ad.
        /// </summary>
        /// <param name="adUnitId">Ad unit ID</param>
        void CreateInterstitialAd(string adUnitId);

        /// <summary>
        ///     Loads a interstitial ad.
        /// </summary>
        /// <param name="request">Ad Request</param>
        void LoadAd(AdRequest request);

        /// <summary>
        ///     Returns true if the ad is loaded.
        /// </summary>
        bool IsLoaded();

        /// <summary>
        ///     Shows the interstitial ad.
        /// </summary>
        void ShowInterstitial();

        /// <summary>
        ///     Destroys the interstitial ad.
        /// </summary>
        void DestroyInterstitial();
    }
}
