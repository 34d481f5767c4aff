/*
 * Declares the callbacks an ad client raises over an ad's life. They cover a load that succeeds or
 * fails with a message, the opening and closing of the ad, and the user leaving the app.
 */
#region


#endregion

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Internal, so only code in the same assembly can implement or call it. Only the failure
    /// callback takes an argument.
    /// </summary>
    internal interface IAdListener
    {
        /// <summary>
        ///     Called when an ad is loaded.
        /// </summary>
        void FireAdLoaded();

        /// <summary>
        ///     Called when an ad request failed.
        /// </summary>
        void FireAdFailedToLoad(string message);

        /// <summary>
        ///     Called when the user is about to return to the app after
        ///     tapping on an ad.
        /// </summary>
        void FireAdOpened();

        /// <summary>
        ///     Called when the user returned from the app after an ad has been
        ///     opened.
        /// </summary>
        void FireAdClosing();

        /// <summary>
        ///     Called when the user returned from the app after an ad has been
        ///     opened.
        /// </summary>
        void FireAdClosed();

        /// <summary>
        ///     Called when the user is about to leave the app (e.g., to go to the
        ///     browser), as a result of clicking on an ad.
        /// </summary>
        void FireAdLeftApplication();
    }
}
