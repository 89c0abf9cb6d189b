using Soomla.Store;

/// <summary>
/// The store's items: six single-use goods, each bought with real money through the market. The
/// item ids are the ones the purchase handlers compare with.
/// </summary>
public class IAPAssets : IStoreAssets
{
	public VirtualGood[] GetGoods()
	{
		return new VirtualGood[] { NO_ADS, EXTRA_MOVES, EXTRA_TIME, RAJNI_POWERUP, SACHIN_POWERUP, SALMAN_POWERUP };
	}

	// The product id in the market is the item id.
	public static VirtualGood NO_ADS = new SingleUseVG(
		"No Ads",
		"Removes the ads",
		"no_ads",
		new PurchaseWithMarket("no_ads", 1.99));

	public static VirtualGood EXTRA_MOVES = new SingleUseVG(
		"Extra Moves",
		"More moves to finish the level",
		"extra_moves",
		new PurchaseWithMarket("extra_moves", 0.99));

	public static VirtualGood EXTRA_TIME = new SingleUseVG(
		"Extra Time",
		"More time to finish the level",
		"extra_time",
		new PurchaseWithMarket("extra_time", 0.99));

	public static VirtualGood RAJNI_POWERUP = new SingleUseVG(
		"Anna Cool Powerup",
		"A pack of random power-ups",
		"rajnikanth_powerup",
		new PurchaseWithMarket("rajnikanth_powerup", 0.99));

	public static VirtualGood SACHIN_POWERUP = new SingleUseVG(
		"Smash It Powerup",
		"A pack of hammer power-ups",
		"sachin_powerup",
		new PurchaseWithMarket("sachin_powerup", 0.99));

	public static VirtualGood SALMAN_POWERUP = new SingleUseVG(
		"Boomtastic Powerup",
		"A pack of bomb power-ups",
		"salmankhan_powerup",
		new PurchaseWithMarket("salmankhan_powerup", 0.99));
}
