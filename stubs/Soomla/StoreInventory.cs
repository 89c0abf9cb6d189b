// Stand-in for the Soomla store plug-in's StoreInventory (no billing service can be had here): the billing stand-in
// answers "unpaid": BuyItem starts the market purchase and then reports it cancelled. Only a test's own call to
// CompletePurchaseForTest reports a purchase as completed; nothing in the game or the start calls it.
using UnityEngine;

namespace Soomla.Store
{
	public class StoreInventory
	{
		public static void BuyItem(string itemId)
		{
			VirtualGood item = Find(itemId);
			StoreEvents.OnItemPurchaseStarted(item);
			StoreEvents.OnMarketPurchaseStarted(item);
			Debug.Log("Store (stand-in): purchase of " + itemId + " not paid, cancelled");
			StoreEvents.OnMarketPurchaseCancelled(item);
		}

		// For tests only: reports the purchase of itemId as completed, as the market would after a payment.
		public static void CompletePurchaseForTest(string itemId)
		{
			StoreEvents.OnItemPurchased(Find(itemId), "");
		}

		static VirtualGood Find(string itemId)
		{
			VirtualGood item;
			if (itemId == null || !SoomlaStore.Goods.TryGetValue(itemId, out item))
				throw new VirtualItemNotFoundException("ItemId", itemId);
			return item;
		}
	}
}
