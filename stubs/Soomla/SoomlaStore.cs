// Stand-in for the Soomla store plug-in's SoomlaStore (no store or market can be reached here): Initialize keeps the
// game's goods so StoreInventory can find them by item id and reports the store initialised. No market ever answers,
// so no market prices are reported.
using System.Collections.Generic;

namespace Soomla.Store
{
	public class SoomlaStore
	{
		internal static Dictionary<string, VirtualGood> Goods = new Dictionary<string, VirtualGood>();

		public static bool Initialize(IStoreAssets storeAssets)
		{
			Dictionary<string, VirtualGood> goods = new Dictionary<string, VirtualGood>();
			foreach (VirtualGood good in storeAssets.GetGoods())
				goods[good.ItemId] = good;
			Goods = goods;
			StoreEvents.OnSoomlaStoreInitialized();
			return true;
		}
	}
}
