namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the different sexes. Used with ad targeting.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown sex.
        /// </summary>
        Unknown,

        /// <summary>
        /// Male sex.
        /// </summary>
        Male,

        /// <summary>
        /// Female sex
        /// </summary>
        Female
    }
}
