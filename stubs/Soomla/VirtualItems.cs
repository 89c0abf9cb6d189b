// Stand-in for the Soomla store plug-in's virtual item classes (not available here): the item hierarchy the game's
// IAPAssets and SoomlaManager name. Each item keeps its id and how it is bought.
namespace Soomla.Store
{
	public abstract class VirtualItem
	{
		public string ItemId;

		protected VirtualItem(string itemId)
		{
			ItemId = itemId;
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string itemId, PurchaseType purchaseType) : base(itemId)
		{
			PurchaseType = purchaseType;
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string itemId, PurchaseType purchaseType) : base(itemId, purchaseType)
		{
		}
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(itemId, purchaseType)
		{
		}
	}

	// Named only in SoomlaManager's handler signatures.
	public class EquippableVG : VirtualGood
	{
		public EquippableVG(string itemId, PurchaseType purchaseType) : base(itemId, purchaseType)
		{
		}
	}

	// Named only in SoomlaManager's handler signatures.
	public class UpgradeVG : VirtualGood
	{
		public UpgradeVG(string itemId, PurchaseType purchaseType) : base(itemId, purchaseType)
		{
		}
	}

	// Named only in SoomlaManager's handler signatures.
	public abstract class VirtualCurrency : VirtualItem
	{
		protected VirtualCurrency(string itemId) : base(itemId)
		{
		}
	}
}
