#region

using GoogleMobileAds.Api;
using UnityEngine;

#endregion

namespace GoogleMobileAds.Common
{
    /// <summary>
    ///     IGoogleMobileAdsBannerClient defines an interface for a banner ad.
    /// </summary>
    internal interface IGoogleMobileAdsBannerClient
    {
        /// <summary>
        ///     Helper method to to create a banner view.
        /// </summary>
        /// <param name="adUnitId">Ad unit ID.</param>
        /// <param name="adSize">Ad size.</param>
        /// <param name="position">Position.</param>
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        /// <summary>
        ///     Loads a banner ad.
        /// </summary>
        /// <param name="request">Ad Request.</param>
        void LoadAd(AdRequest request);

        /// <summary>
        ///     Show the banner view on the screen.
        /// </summary>
        void ShowBannerView();

        /// <summary>
        ///     Hide the banner view.
        /// </summary>
        void HideBannerView();

        /// <summary>
        ///     Destroy the banner view.
        /// </summary>
        void DestroyBannerView();
    }
}
