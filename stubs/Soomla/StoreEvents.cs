// Stand-in for the Soomla store plug-in's StoreEvents (the store and its billing service can't be had here): the
// static event delegates the game subscribes to. Only the billing stand-in (SoomlaStore, StoreInventory) raises them.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public class StoreEvents
	{
		public static Action OnSoomlaStoreInitialized = delegate { };
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketRefund = delegate { };
		public static Action OnMarketItemsRefreshStarted = delegate { };
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
		public static Action<bool> OnRestoreTransactionsFinished = delegate { };
		public static Action<PurchasableVirtualItem> OnItemPurchaseStarted = delegate { };
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
		public static Action<int> OnUnexpectedStoreError = delegate { };
		public static Action OnIabServiceStarted = delegate { };
		public static Action OnIabServiceStopped = delegate { };
	}
}
