/*
 * Runs the in-app shop screen. On enable it scrolls the item list from the right end to the left
 * and subscribes to IAPManager purchase events, which it drops again on disable. PurchaseItem
 * shows a loader, then either credits an item with a positive store balance or starts a purchase.
 * The success handler finds the IAPElementView with that id and grants coins, gems or the
 * character.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PanelShop : MonoBehaviour , IScreenTransition {

	public ScrollRect scrollRect;
	public IAPElementView[] iapElements;

	void OnEnable()
	{
		scrollRect.horizontalNormalizedPosition = 1.0f;
		StartCoroutine(ShowAllTheItems(0.3f));
		// Subscribed here and removed in OnDisable, so these handlers run only while the shop is
		// active.
		IAPManager.onPurchaseSuccess += IapManagerOnOnPurchaseSuccess;
		IAPManager.onPurchaseCancel += IapManagerOnOnPurchaseCancel;
	}

	void OnDisable()
	{
		IAPManager.onPurchaseSuccess -= IapManagerOnOnPurchaseSuccess;
		IAPManager.onPurchaseCancel -= IapManagerOnOnPurchaseCancel;
	}

	public void OpenThisScreen(float animationTime)
	{
		gameObject.SetActive (true);
	}

	public void CloseThisScreen(float animationTime)
	{
		gameObject.SetActive (false);
	}

	public void PurchaseItem (int id)
	{
		MainUIManager.instance.loaderView.ShowView ("Purchasing Item");
		// With a balance above zero the success path runs at once instead of sending a new
		// purchase request.
		if (Soomla.Store.StoreInventory.GetItemBalance (id.ToString ()) > 0) {
			IapManagerOnOnPurchaseSuccess (id.ToString ());
		} else {
			IAPManager.instance.PurchaseItem (id.ToString ());
		}

	}

	void IapManagerOnOnPurchaseSuccess (string buyItemId)
	{
		MainUIManager.instance.loaderView.HideView ();
		// buyItemId must parse as an int matching some iapElementId; GetIAPElement returns null
		// otherwise.
		IAPElementView currentElement = GetIAPElement (int.Parse (buyItemId));

		if (currentElement.type == IAPElementView.IAPElementType.Coins) {
			CoinsObserver.fromTarget = currentElement.vfxBeginTransform.position;
			DataManager.Instance.gameCoins += currentElement.value;
		} else if (currentElement.type == IAPElementView.IAPElementType.Character) {
			DataManager.Instance.isCharacterPurchased = true;
			MainUIManager.instance.characterPurchase.gameObject.SetActive (false);
		} else {
			GemsObserver.fromTarget = currentElement.vfxBeginTransform.position;
			DataManager.Instance.userGems += currentElement.value;
		}
	}

	void IapManagerOnOnPurchaseCancel ()
	{
		MainUIManager.instance.loaderView.HideView ();
	}

	IAPElementView GetIAPElement (int id)
	{
		for (int i = 0; i < iapElements.Length; i++) {
			if (iapElements [i].iapElementId == id) {
				return iapElements [i];
			}
		}
		return null;
	}

	IEnumerator ShowAllTheItems(float time = 0.3f)
	{
		yield return new WaitForSeconds (time);
		float i = 1.0f;
		while(i > 0.0f)
		{
			// Dividing by time makes the scroll last as long as the delay before it, 0.3 s by
			// default.
			i-=Time.deltaTime/time;
			scrollRect.horizontalNormalizedPosition = i;
			yield return 0;
		}
	}

	IEnumerator PurchaseItemByDelay (int id)
	{
		yield return new WaitForSeconds (2f);
		IAPManager.instance.PurchaseItem (id.ToString ());
	}
}
