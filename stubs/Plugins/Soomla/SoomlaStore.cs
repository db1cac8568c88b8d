// Stand-in for the Soomla Store plug-in's SoomlaStore: the billing service answers unpaid, so every market purchase is cancelled unless a test has asked for the next one to be paid.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        internal static readonly Dictionary<string, PurchasableVirtualItem> Items = new Dictionary<string, PurchasableVirtualItem>();
        internal static bool completeNextPurchase;

        /// <summary>Learns the goods, currencies and packs of the assets; the billing service is there (OnBillingSupported).</summary>
        public static void Initialize(IStoreAssets storeAssets)
        {
            Items.Clear();
            foreach (VirtualGood g in storeAssets.GetGoods() ?? new VirtualGood[0]) Items[g.ItemId] = g;
            foreach (VirtualCurrencyPack p in storeAssets.GetCurrencyPacks() ?? new VirtualCurrencyPack[0]) Items[p.ItemId] = p;
            Debug.Log("SoomlaStore: initialized with " + Items.Count + " purchasable items");
            StoreEvents.BillingSupported();
        }

        /// <summary>
        /// Only tests call this: the next market purchase is paid (OnItemPurchased, balance up) instead
        /// of cancelled. The game never calls it.
        /// </summary>
        public static void CompleteNextPurchaseForTest()
        {
            completeNextPurchase = true;
        }
    }
}
