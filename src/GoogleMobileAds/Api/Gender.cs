namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Values for gender in demographic data.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Indicates an unknown gender value.
        /// </summary>
        Unknown = 0,
        
        /// <summary>
        /// Indicates a male gender value.
        /// </summary>
        Male = 1,
        
        /// <summary>
        /// Indicates a female gender value.
        /// </summary>
        Female = 2
    }
}
