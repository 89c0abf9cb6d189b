/*
 * Persistent in-app store singleton built on the Soomla store. Awake seeds a price table with
 * empty strings for six products, and Start subscribes handlers to store events and then
 * initializes the store. Each Buy method logs an analytics event and then asks the store to buy
 * one item. When the market refresh finishes, real localized prices replace the empty entries, and
 * a completed purchase is passed on to other code through a static event that carries the item ID.
 */
using UnityEngine;
using Soomla.Store;
using System;
using System.Collections.Generic;

/// <summary>
/// Soomla manager main. Listening to method from Store Event
/// and Calling them as well
/// </summary>
public class SoomlaManager : MonoBehaviour {
		
	/// <summary>
	/// Holds the first instance to run Awake; later instances compare against it.
	/// </summary>
	private static SoomlaManager instance = null;

	/// <summary>
	/// Maps product ID to the localized price string; the value is empty until the market refresh
	/// reports a price.
	/// </summary>
	public Dictionary<string,string> inappItemsPriceList = new Dictionary<string, string>();// Productt purchase price list.

	/// <summary>
	/// Raised with the purchased item's ID; other code subscribes here instead of to the store
	/// events directly.
	/// </summary>
	public static event Action<string> OnPurchaseSuccessfullyCompletedEvent;

	void Awake(){
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			// This removes only this component from a duplicate; the rest of Awake still runs on
			// it.
			Destroy (this);
		}

		// Seeding every product with an empty string means indexing by these IDs does not throw
		// before prices arrive.
		inappItemsPriceList[IAPAssets.NO_ADS.ItemId] = string.Empty;
		inappItemsPriceList[IAPAssets.EXTRA_MOVES.ItemId] = string.Empty;
		inappItemsPriceList[IAPAssets.EXTRA_TIME.ItemId] = string.Empty;
		inappItemsPriceList[IAPAssets.RAJNI_POWERUP.ItemId] = string.Empty;
		inappItemsPriceList[IAPAssets.SACHIN_POWERUP.ItemId] = string.Empty;
		inappItemsPriceList[IAPAssets.SALMAN_POWERUP.ItemId] = string.Empty;
	}

	// Use this for initialization
	void Start () {
		// Handlers are attached before Initialize below, so events raised during initialization
		// reach them.
		StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;

		StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
		StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
		StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
		StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
		StoreEvents.OnMarketRefund += onMarketRefund;
		StoreEvents.OnMarketItemsRefreshStarted += onMarketItemsRefreshStarted;
		StoreEvents.OnMarketItemsRefreshFinished += onMarketItemsRefreshFinished;
		StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
		StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
		StoreEvents.OnItemPurchased += onItemPurchased;
		StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
		StoreEvents.OnIabServiceStarted += onIabServiceStarted;
		StoreEvents.OnIabServiceStopped += onIabServiceStopped;

		try{
			// Any exception from store initialization is swallowed, and the game carries on
			// without the store.
			SoomlaStore.Initialize(new IAPAssets());
		}catch(Exception e){}

		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
	}

	public void onSoomlaStoreInitialized() {
		
	}

	//Methods for Buy Pack

	public void BuyNoAdsPack()
	{
		// The analytics call is isolated so that any exception in building or sending it is only
		// logged and BuyItem below still runs.
		try{
			Dictionary<string,string> _params = new Dictionary<string, string>();
			_params.Add ("DeviceID",SystemInfo.deviceUniqueIdentifier);
			_params.Add ("EmailID",UserProfileData.Instance.emailID);
			_params.Add ("IAP_Type","No Ads");
			FlurryAgent.Instance.logEvent("Powerup_IAP_Purchase_Taps",_params);

		}catch (Exception e) {
			Debug.LogError(e.StackTrace.ToString());
		}

		// The result comes later through onItemPurchased, not from this call.
		StoreInventory.BuyItem (IAPAssets.NO_ADS.ItemId);
	}

	/// <summary>
	/// Follows BuyNoAdsPack; only the IAP_Type label and the item ID differ.
	/// </summary>
	public void BuyExtraMovesPack()
	{
		try{
			Dictionary<string,string> _params = new Dictionary<string, string>();
			_params.Add ("DeviceID",SystemInfo.deviceUniqueIdentifier);
			_params.Add ("EmailID",UserProfileData.Instance.emailID);
			_params.Add ("IAP_Type","Extra Moves");
			FlurryAgent.Instance.logEvent("Powerup_IAP_Purchase_Taps",_params);
			
		}catch (Exception e) {
			Debug.LogError(e.StackTrace.ToString());
		}

		StoreInventory.BuyItem (IAPAssets.EXTRA_MOVES.ItemId);
	}

	public void BuyExtraTimePack()
	{
		try{
			Dictionary<string,string> _params = new Dictionary<string, string>();
			_params.Add ("DeviceID",SystemInfo.deviceUniqueIdentifier);
			_params.Add ("EmailID",UserProfileData.Instance.emailID);
			_params.Add ("IAP_Type","Extra Time");
			FlurryAgent.Instance.logEvent("Powerup_IAP_Purchase_Taps",_params);
			
		}catch (Exception e) {
			Debug.LogError(e.StackTrace.ToString());
		}

		StoreInventory.BuyItem (IAPAssets.EXTRA_TIME.ItemId);
	}

	public void BuyRajniPack()
	{
		try{
			Dictionary<string,string> _params = new Dictionary<string, string>();
			_params.Add ("DeviceID",SystemInfo.deviceUniqueIdentifier);
			_params.Add ("EmailID",UserProfileData.Instance.emailID);
			_params.Add ("IAP_Type","Anna Cool Powerup");
			FlurryAgent.Instance.logEvent("Powerup_IAP_Purchase_Taps",_params);
			
		}catch (Exception e) {
			Debug.LogError(e.StackTrace.ToString());
		}

		StoreInventory.BuyItem (IAPAssets.RAJNI_POWERUP.ItemId);
	}

	public void BuySachinPack()
	{
		try{
			Dictionary<string,string> _params = new Dictionary<string, string>();
			_params.Add ("DeviceID",SystemInfo.deviceUniqueIdentifier);
			_params.Add ("EmailID",UserProfileData.Instance.emailID);
			_params.Add ("IAP_Type","Smash It Powerup");
			FlurryAgent.Instance.logEvent("Powerup_IAP_Purchase_Taps",_params);
			
		}catch (Exception e) {
			Debug.LogError(e.StackTrace.ToString());
		}

		StoreInventory.BuyItem (IAPAssets.SACHIN_POWERUP.ItemId);
	}

	public void BuySalmanPack()
	{
		try{
			Dictionary<string,string> _params = new Dictionary<string, string>();
			_params.Add ("DeviceID",SystemInfo.deviceUniqueIdentifier);
			_params.Add ("EmailID",UserProfileData.Instance.emailID);
			_params.Add ("IAP_Type","Boomtastic Powerup");
			FlurryAgent.Instance.logEvent("Powerup_IAP_Purchase_Taps",_params);
			
		}catch (Exception e) {
			Debug.LogError(e.StackTrace.ToString());
		}

		StoreInventory.BuyItem (IAPAssets.SALMAN_POWERUP.ItemId);
	}

	//Callbacks for Soomla event!.


	public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
	}
	
	public void onGoodBalanceChanged(VirtualGood good, int balance, int amountAdded) {
	}

	public void onMarketPurchaseStarted(PurchasableVirtualItem pvi) {
	}
	
	public void onMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra) {
	}
	
	public void onMarketPurchaseCancelled(PurchasableVirtualItem pvi) {
	}
	
	public void onMarketRefund(PurchasableVirtualItem pvi) {
	}
	
	public void onMarketItemsRefreshStarted() {
	}
	
	/// <summary>
	/// Writes each reported product's price and currency string, overwriting the empty seed and
	/// adding keys for any other IDs the market returns.
	/// </summary>
	public void onMarketItemsRefreshFinished(List<MarketItem> items) {
		foreach (MarketItem mi in items) {
			inappItemsPriceList[mi.ProductId] = mi.MarketPriceAndCurrency;
		}
	}
	

	public void onRestoreTransactionsFinished(bool success) {
	}
	
	public void onItemPurchaseStarted(PurchasableVirtualItem pvi) {
	}
	
	public void onItemPurchased(PurchasableVirtualItem pvi, string payload) {
		// The null check skips raising the event when no one has subscribed.
		if(OnPurchaseSuccessfullyCompletedEvent!=null)
		{
			OnPurchaseSuccessfullyCompletedEvent(pvi.ItemId);
		}
	}
	
	public void onGoodEquipped(EquippableVG good) {
	}
	
	public void onGoodUnequipped(EquippableVG good) {
	}
	

	public void onGoodUpgrade(VirtualGood good, UpgradeVG currentUpgrade) {
	}
	
	public void onBillingSupported() {
	}
	
	public void onBillingNotSupported() {
	}
	
	public void onUnexpectedStoreError(int errorCode) {
	}
	
	public	void onIabServiceStarted() {
	}
	
	public  void onIabServiceStopped() {
	}

}
