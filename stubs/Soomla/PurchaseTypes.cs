// Stand-in for the Soomla store plug-in's purchase types (not available here): an item bought through the market
// carries its MarketItem. No market answers, so MarketPriceAndCurrency stays empty.
namespace Soomla.Store
{
	public abstract class PurchaseType
	{
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price)
		{
			MarketItem = new MarketItem(productId, price);
		}
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;
		public string MarketPriceAndCurrency = "";

		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}
	}
}
