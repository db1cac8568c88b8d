/*
 * Stores the configured products in a ScriptableObject and turns them into Soomla virtual goods.
 * Each CustomProduct becomes one good: its productId is the Soomla item id, and its SKU and price
 * become the market purchase. The fold-out list holds only editor display state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;

namespace com.InAppPurchaseSystem
{
public class IAPProductObject : ScriptableObject {
        public List<CustomProduct> customProduct = new List<CustomProduct> ();
        public List<bool> productFoldOutState = new List<bool> ();

        /// <summary>
        /// The array has the same length and order as customProduct, so index i always matches
        /// product i.
        /// </summary>
        public VirtualGood[] GetProducts ()
        {
            VirtualGood[] goods = new VirtualGood[customProduct.Count];

            for (int i = 0; i < customProduct.Count; i++) {
                VirtualGood product;

                // LifeTime products become LifetimeVG, and every other type becomes SingleUseVG.
                // Both types are bought through the market, using the SKU and price.
                if (customProduct [i].productType == ProductType.LifeTime)
                    product = new LifetimeVG (customProduct [i].name, customProduct [i].description, customProduct [i].productId, new PurchaseWithMarket (customProduct [i].productSku, customProduct [i].price));
                else
                    product = new SingleUseVG (customProduct [i].name, customProduct [i].description, customProduct [i].productId, new PurchaseWithMarket (customProduct [i].productSku, customProduct [i].price));
                goods [i] = product;
            }

            return goods;
        }
    }
    //Custom Object
    [Serializable]
    public class CustomProduct
    {
        public int id;
        public ProductType productType;
        public string name;
        public string description;
        public string productId;
        public string productSku;
        public double price;

        /// <summary>
        /// id is always set to 0 here, whatever the other arguments are.
        /// </summary>
        public CustomProduct (string name, string description, string productId, string productSku, double price, ProductType productType)
        {
            this.id = 0;
            this.productType = productType;
            this.name = name;
            this.description = description;
            this.productId = productId;
            this.productSku = productSku;
            this.price = price;
        }
    }
}
