// Stand-in for the Soomla Store plug-in's virtual items (Soomla.Store): plain data describing what the store sells.
namespace Soomla.Store
{
    /// <summary>Anything the store knows by an item ID.</summary>
    public abstract class VirtualItem
    {
        public string ItemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            ItemId = itemId;
        }
    }

    /// <summary>A virtual item that is bought (in a way its PurchaseType says).</summary>
    public abstract class PurchasableVirtualItem : VirtualItem
    {
        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId) { }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    /// <summary>A good bought once and kept: its balance is 0 or 1.</summary>
    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    /// <summary>A good whose balance grows by one with each purchase.</summary>
    public class SingleUseVG : VirtualGood
    {
        public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class EquippableVG : LifetimeVG
    {
        protected EquippableVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class UpgradeVG : LifetimeVG
    {
        protected UpgradeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCurrency : VirtualItem
    {
        protected VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId) { }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        protected VirtualCurrencyPack(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public class VirtualCategory
    {
    }

    /// <summary>How an item is paid for.</summary>
    public abstract class PurchaseType
    {
    }

    /// <summary>Paid for in the platform's market, under the market's product ID and price.</summary>
    public class PurchaseWithMarket : PurchaseType
    {
        public PurchaseWithMarket(string productId, double price) { }
    }
}
