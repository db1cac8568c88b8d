/*
 * Singleton that sets up the Soomla store from a product asset and turns store callbacks into two
 * static events, purchase success and purchase cancel. Awake keeps one instance alive across
 * scenes. Start loads the product and default-detail assets from Resources, attaches the store
 * handlers, initializes Soomla, and then asks FirebaseManager for IAP data. Callers start a
 * purchase with PurchaseItem and listen on the static events, which pass back the item id.
 * GetIAPDataById maps that id through the product list to server-side item data held in
 * DataManager.
 */
using System;
using com.InAppPurchaseSystem;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Soomla.Store;

public class IAPManager : MonoBehaviour {
    /// <summary>
    /// The id passed is the Soomla item id, which is the productId of a CustomProduct.
    /// </summary>
    public delegate void OnPurchaseSuccess (string buyItemId);
    public delegate void OnPurchaseCancel ();

    /// <summary>
    /// Set by the first instance to wake; later copies destroy themselves.
    /// </summary>
    public static IAPManager instance;
    /// <summary>
    /// Static, so listeners subscribe on the class without needing the instance.
    /// </summary>
    public static event OnPurchaseSuccess onPurchaseSuccess;
    public static event OnPurchaseCancel onPurchaseCancel;

    public IAPProductObject productObj;
    public DefaultIAPDataScriptableObject defaultProductDetailsObject;

    /// <summary>
    /// The null check lets the purchase finish quietly when nobody has subscribed.
    /// </summary>
    public void RaiseOnPurchaseSuccess (string buyItemId)
    {
        if (onPurchaseSuccess != null) {
            onPurchaseSuccess (buyItemId);
        }
    }

    public void RaiseOnPurchaseCancel ()
    {
        if (onPurchaseCancel != null) {
            onPurchaseCancel ();
        }
    }

    /// <summary>
    /// The first instance survives scene loads. Any later copy, for example from reloading a scene
    /// that contains one, destroys its whole GameObject.
    /// </summary>
    void Awake ()
    {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad (gameObject);
        } else {
            Destroy (gameObject);
        }
    }

    /// <summary>
    /// Order matters here. productObj must be loaded before InitializeSoomla, because the store
    /// assets read their goods from it. The handlers are attached first so they are in place when
    /// the store starts raising events.
    /// </summary>
    void Start ()
    {
        productObj = Resources.Load<IAPProductObject> ("IAPProducts");
        defaultProductDetailsObject = Resources.Load<DefaultIAPDataScriptableObject> ("DefaultIAPProductDetails");
        RegisterStoreEvent ();
        InitializeSoomla ();
        FirebaseManager.Instance.GetIAPData ();
    }

    /// <summary>
    /// Attaches five handlers. Among them, only onItemPurchased and onMarketPurchaseCancelled do
    /// more than log.
    /// </summary>
    void RegisterStoreEvent ()
    {
        StoreEvents.OnItemPurchased += onItemPurchased;
        StoreEvents.OnBillingSupported += onBillingSupported;
        StoreEvents.OnBillingNotSupported += onBillingNotSupported;
        StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
        StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
    }

    void InitializeSoomla ()
    {
        // Soomla takes its goods from IAPStoreAssets, which builds them from productObj.
        IAPStoreAssets storeAssets = new IAPStoreAssets (productObj);
        SoomlaStore.Initialize (storeAssets);
    }

    /// <summary>
    /// Expects a productId from the product asset, not the store SKU.
    /// </summary>
    public void PurchaseItem (string buyItemId)
    {
        StoreInventory.BuyItem (buyItemId);
    }

    #region Core Store Event

    public void onUnexpectedStoreError (int errorCode)
    {
        Debug.Log ("StoreEvent : onUnexpectedStoreError");
    }

    public void onMarketPurchase (PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        Debug.Log ("StoreEvent : onMarketPurchase");
    }

    public void onMarketRefund (PurchasableVirtualItem pvi)
    {
        Debug.Log ("StoreEvent : onMarketRefund");
    }

    /// <summary>
    /// Forwards the Soomla item id, which is the product's productId, to the static success event.
    /// </summary>
    public void onItemPurchased (PurchasableVirtualItem pvi, string payload)
    {
        Debug.Log ("StoreEvent : onItemPurchased");
        RaiseOnPurchaseSuccess (pvi.ItemId);
    }

    public void onGoodEquipped (EquippableVG good)
    {
        Debug.Log ("StoreEvent : onGoodEquipped");
    }

    public void onGoodUnequipped (EquippableVG good)
    {
        Debug.Log ("StoreEvent : onGoodUnequipped");
    }

    public void onGoodUpgrade (VirtualGood good, UpgradeVG currentUpgrade)
    {
        Debug.Log ("StoreEvent : onGoodUpgrade");
    }

    public void onBillingSupported ()
    {
        Debug.Log ("StoreEvent : onBillingSupported");
    }

    public void onBillingNotSupported ()
    {
        Debug.Log ("StoreEvent : onBillingNotSupported");
    }

    public void onMarketPurchaseStarted (PurchasableVirtualItem pvi)
    {
        Debug.Log ("StoreEvent : onMarketPurchaseStarted");
    }

    public void onItemPurchaseStarted (PurchasableVirtualItem pvi)
    {
        Debug.Log ("StoreEvent : onItemPurchaseStarted");
    }

    /// <summary>
    /// A cancel carries no item id, so listeners cannot tell which purchase was cancelled.
    /// </summary>
    public void onMarketPurchaseCancelled (PurchasableVirtualItem pvi)
    {
        Debug.Log ("StoreEvent : onMarketPurchaseCancelled");
        RaiseOnPurchaseCancel ();
    }

    public void onMarketPurchaseDeferred (PurchasableVirtualItem pvi, string payload)
    {
        Debug.Log ("StoreEvent : onMarketPurchaseDeferred");
    }

    public void onCurrencyBalanceChanged (VirtualCurrency virtualCurrency, int balance, int amountAdded)
    {
        Debug.Log ("StoreEvent : onCurrencyBalanceChanged");
    }

    public void onGoodBalanceChanged (VirtualGood good, int balance, int amountAdded)
    {
        Debug.Log ("StoreEvent : onGoodBalanceChanged");
    }

    public void onRestoreTransactionsStarted ()
    {
        Debug.Log ("StoreEvent : onRestoreTransactionsStarted");
    }

    public void onRestoreTransactionsFinished (bool success)
    {
        Debug.Log ("StoreEvent : onRestoreTransactionsFinished");
    }

    public void onVerificationStarted (PurchasableVirtualItem pvi)
    {
        Debug.Log ("StoreEvent : onVerificationStarted");
    }

    public void onSoomlaStoreInitialized ()
    {
        Debug.Log ("StoreEvent : onSoomlaStoreInitialized");
    }

    public void onIabServiceStarted ()
    {
        Debug.Log ("StoreEvent : onIabServiceStarted");
    }

    public void onIabServiceStopped ()
    {
        Debug.Log ("StoreEvent : onIabServiceStopped");
    }


    #endregion

    /// <summary>
    /// Lookup takes two steps. productId finds the CustomProduct, and that product's productSku is
    /// matched against itemId in DataManager's list. For example, id "coins100" with SKU
    /// "sku.coins100" returns the first entry whose itemId is "sku.coins100", or null if there is
    /// none.
    /// </summary>
    public InAppItemsData GetIAPDataById (string id)
    {
        List<InAppItemsData> inappData = DataManager.Instance.InAPPItemData;

        // Single throws if no product, or more than one product, has this productId.
        CustomProduct product = productObj.customProduct.Single (x => x.productId == id);

        if (inappData.Count (x => x.itemId == product.productSku) > 0) {
            return inappData.First (x => x.itemId == product.productSku);
        } else {
            return null;
        }
    }

    /// <summary>
    /// Replaces DataManager's list outright instead of merging into it.
    /// </summary>
    private void StoreIAPData (List<InAppItemsData> items)
    {
        DataManager.Instance.InAPPItemData = items;
    }

    private IEnumerator GetInAppDataFromServer ()
    {
        WWWForm f = new WWWForm ();
        f.AddField ("temp", "temp");

        WWW service = new WWW (URLConstants.InAppURL, f);

        yield return service;

        if (service.error == null) {
            Dictionary<string, object> data = MiniJSON.Json.Deserialize (service.text) as Dictionary<string, object>;

            if (data != null && data.ContainsKey ("Message") && data ["Message"].ToString ().Equals ("Success")) {
                List<object> listData = data ["InAppItems"] as List<object>;

                List<InAppItemsData> inAppItemData = new List<InAppItemsData> ();

                for (int i = 0; i < listData.Count; i++) {
                    Dictionary<string, object> dict = listData [i] as Dictionary<string, object>;

                    InAppItemsData item = new InAppItemsData ();
                    item.id = int.Parse (dict ["id"].ToString ());
                    item.itemName = dict ["itemName"].ToString ();
                    item.itemId = dict ["itemId"].ToString ();
                    item.value = double.Parse (dict ["value"].ToString ());
                    inAppItemData.Add (item);
                }
                StoreIAPData (inAppItemData);
                Debug.Log ("Total InApp items fetched..: " + inAppItemData.Count);
            } else {
                Debug.Log ("Something wrong..");
            }
        } else {
            Debug.Log ("Something wrong.. Please check your internet connections : " + service.error);
        }
    }
}
