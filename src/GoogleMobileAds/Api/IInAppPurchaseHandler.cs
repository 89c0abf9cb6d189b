namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The listener for Interactive IAP.
    /// </summary>
    public interface IInAppPurchaseHandler
    {
        /// <summary>
        /// Called with the result once an Interactive IAP flow completes.
        /// </summary>
        void OnInAppPurchaseFinished(IInAppPurchaseResult result);

        /// <summary>
        /// Gets or sets a value as public key for Interactive IAP Interface.
        /// </summary>
        string AndroidPublicKey { get; }

        /// <summary>
        /// Returns whether the purchase of this sku counts as valid.
        /// </summary>
        bool IsValidPurchase(string sku); 
    }
}
