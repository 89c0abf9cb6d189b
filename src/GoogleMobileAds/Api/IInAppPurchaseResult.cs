namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Provide the result of Interactive IAP to users.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Finish the purchase flow.
        /// </summary>
        void FinishPurchase();

        /// <summary>
        /// Id of the product bought in this purchase flow.
        /// </summary>
        string ProductId { get; }
    }
}
