#region


#endregion

namespace GoogleMobileAds.Api
{
    /// <summary>
    ///     Gender type: Unknown, male, or female.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        ///     Unknown gender.
        /// </summary>
        Unknown,

        /// <summary>
        ///     Male gender.
        /// </summary>
        Male,

        /// <summary>
        ///     Female gender.
        /// </summary>
        Female,
    }
}
