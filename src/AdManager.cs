/*
 * Sets up the Appodeal SDK once on Start and gives static and instance entry points that show an
 * ad, falling back to a message view when nothing can be shown. Start passes this object as the
 * permission listener, whose two callbacks do nothing.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AdManager : MonoBehaviour, IPermissionGrantedListener {

	// Use this for initialization
	void Start () {
		Appodeal.requestAndroidMPermissions (this);
			string appKey = "YOUR_APPODEAL_APP_KEY";
		    Appodeal.disableLocationPermissionCheck();
		    Appodeal.confirm(2);
		    // Ad types are combined as a bit mask with OR. Only type 2 and rewarded video are
		    // cached afterwards, so type 1 is only shown if the SDK loaded it some other way.
		    Appodeal.initialize (appKey, (1 | 2 | Appodeal.REWARDED_VIDEO));
			Appodeal.cache (2);
			Appodeal.cache (Appodeal.REWARDED_VIDEO);
	}

	/// <summary>
	/// Tries rewarded video first, then type 2, then type 1, taking the first that reports loaded.
	/// A failed show or no loaded ad brings up the same message.
	/// </summary>
	public	static	void ShowVideoOrIntertitialAd() {
		if (Appodeal.isLoaded (Appodeal.REWARDED_VIDEO)) {
			if(!Appodeal.show(Appodeal.REWARDED_VIDEO)) {
				MainUIManager.instance.messageView.ShowView("Oops! No Ad available.");
			}
		} else if(Appodeal.isLoaded(2)) {
			if(!Appodeal.show(2)) {

				MainUIManager.instance.messageView.ShowView("Oops! No Ad available.");
			}
		} else if(Appodeal.isLoaded(1)) {
			if(!Appodeal.show(1)) {

				MainUIManager.instance.messageView.ShowView("Oops! No Ad available.");
			}
		} else {
			MainUIManager.instance.messageView.ShowView("Oops! No Ad available.");
		}
	}

		public void ShowVideoAd() {
			if(!Appodeal.show(1)) {
				MainUIManager.instance.messageView.ShowView("Oops! No Ad available.");
			}
		}

	public void ShowSkipableAd() {
		if(!Appodeal.show(2)) {
			MainUIManager.instance.messageView.ShowView("Oops! No Ad available.");
		}
	}

		public	void	ShowRewardAd() {
			if(!Appodeal.show(Appodeal.REWARDED_VIDEO)) {
				MainUIManager.instance.messageView.ShowView("Oops! No Ad available.");
			}
		}

	/// <summary>
	/// Despite the name, the choice is fixed: rewarded video when it is loaded, otherwise type 2.
	/// </summary>
	public	void	LoadRandomAd() {
		if(Appodeal.isLoaded(Appodeal.REWARDED_VIDEO)) {
			ShowRewardAd();
		} else {
			ShowSkipableAd ();
		}
	}
	
		public void writeExternalStorageResponse(int result) {
		}
		
		public void accessCoarseLocationResponse(int result) {
		}
}
