namespace GoogleMobileAds.Api
{
    /// <summary>Represents the banner positions.</summary>
    public enum AdPosition
    {
        /// <summary>Represents the position at the top of the screen.</summary>
        Top,

        /// <summary>Represents the position at the bottom of the screen.</summary>
        Bottom,

        /// <summary>Represents the position at the upper left of the screen.</summary>
        TopLeft,

        /// <summary>Represents the position at the upper right of the screen.</summary>
        TopRight,

        /// <summary>Represents the position at the lower left of the screen.</summary>
        BottomLeft,

        /// <summary>Represents the position at the lower right of the screen.</summary>
        BottomRight
    }
}
