#region

using UnityEngine;

#endregion

namespace GoogleMobileAds.Api
{
    /// <summary>
    ///     Represents ad positioning.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        ///     Position ad at the Top of the screen.
        /// </summary>
        Top,

        /// <summary>
        ///     Position ad at the Bottom of the screen.
        /// </summary>
        Bottom,
    }
}
