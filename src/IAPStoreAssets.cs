/*
 * Supplies Soomla's store definition. The goods come from the product asset. Currencies, currency
 * packs and categories are empty arrays.
 */
using com.InAppPurchaseSystem;
using UnityEngine;
using Soomla.Store;

public class IAPStoreAssets : IStoreAssets
{
	IAPProductObject productObj;

    public IAPStoreAssets (IAPProductObject productObj)
    {
        this.productObj = productObj;
    }

    public int GetVersion ()
    {
        // Soomla compares this number to decide whether stored asset data must be refreshed.
        return 1;
    }

    public VirtualCurrencyPack[] GetCurrencyPacks ()
    {
        return new VirtualCurrencyPack[0];
    }

	public VirtualGood[] GetGoods ()
	{
		// Builds a new set of goods on each call.
		return productObj.GetProducts ();
	}

    public VirtualCurrency[] GetCurrencies ()
    {
        return new VirtualCurrency[0];
    }

    public VirtualCategory[] GetCategories ()
    {
        return new VirtualCategory[0];
    }


}
