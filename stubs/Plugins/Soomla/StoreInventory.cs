// Stand-in for the Soomla Store plug-in's StoreInventory: buying asks the market, which cancels (balances stay 0) unless a test has made the next purchase paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreInventory
    {
        static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        /// <summary>
        /// Buys the item of that ID from the market. Unpaid: OnMarketPurchaseCancelled. Paid (only after
        /// SoomlaStore.CompleteNextPurchaseForTest): the balance goes up and OnItemPurchased is raised.
        /// An ID the store was not initialized with throws, as an unknown item does in Soomla.
        /// </summary>
        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem item;
            if (itemId == null || !SoomlaStore.Items.TryGetValue(itemId, out item))
                throw new ArgumentException("SoomlaStore: no virtual item with ID " + itemId);

            if (!SoomlaStore.completeNextPurchase)
            {
                Debug.Log("SoomlaStore: purchase of " + itemId + " cancelled (billing answers unpaid)");
                StoreEvents.MarketPurchaseCancelled(item);
                return;
            }

            SoomlaStore.completeNextPurchase = false;
            int balance = GetItemBalance(itemId);
            balances[itemId] = item is LifetimeVG ? 1 : balance + 1;
            Debug.Log("SoomlaStore: purchase of " + itemId + " paid");
            StoreEvents.ItemPurchased(item, "");
        }

        /// <summary>How many of the item are owned: 0 unless a test's paid purchase bought it.</summary>
        public static int GetItemBalance(string itemId)
        {
            int balance;
            return itemId != null && balances.TryGetValue(itemId, out balance) ? balance : 0;
        }
    }
}
