using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Communication with platform-specific Unity Plugin.
    /// </summary>
    /// <remarks>This interface is internal.</remarks>
    interface IInAppPurchaseListener
    {
        /// <summary>
        /// Passes a finished purchase on to the handler's OnInAppPurchaseFinished.
        /// </summary>
        void FireOnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Relays the sku check to the handler's IsValidPurchase.
        /// </summary>
        bool FireIsValidPurchase(string sku);
    }
}
