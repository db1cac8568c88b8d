// Stand-in for the Soomla Store plug-in's StoreEvents: the store's events that the game subscribes to.
using System;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static event Action OnBillingSupported;
        /// <summary>
        /// Nothing here raises OnBillingNotSupported or OnRestoreTransactionsFinished; Soomla
        /// raises them on missing billing and finished restores.
        /// </summary>
        public static event Action OnBillingNotSupported;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action<bool> OnRestoreTransactionsFinished;

        internal static void ItemPurchased(PurchasableVirtualItem item, string payload)
        {
            Action<PurchasableVirtualItem, string> e = OnItemPurchased;
            if (e != null) e(item, payload);
        }

        internal static void BillingSupported()
        {
            Action e = OnBillingSupported;
            if (e != null) e();
        }

        internal static void MarketPurchaseCancelled(PurchasableVirtualItem item)
        {
            Action<PurchasableVirtualItem> e = OnMarketPurchaseCancelled;
            if (e != null) e(item);
        }
    }
}
