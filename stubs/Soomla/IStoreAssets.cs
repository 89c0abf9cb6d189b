// Stand-in for the Soomla store plug-in's IStoreAssets (not available here): only what the game's IAPAssets supplies.
namespace Soomla.Store
{
	public interface IStoreAssets
	{
		VirtualGood[] GetGoods();
	}
}
