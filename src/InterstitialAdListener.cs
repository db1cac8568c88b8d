/*
 * Registers itself with Appodeal on Start as the interstitial callback receiver and prints each
 * interstitial event. No event changes game state.
 */
using UnityEngine;
using AppodealAds.Unity.Common;
using AppodealAds.Unity.Api;

public class InterstitialAdListener : MonoBehaviour, IInterstitialAdListener {

	// Use this for initialization
	void Start () {
		// Registration happens in Start, so callbacks fired before this object starts are not
		// received here.
		Appodeal.setInterstitialCallbacks (this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void onInterstitialLoaded()
    {
        print("Interstitial loaded");
    }

    public void onInterstitialFailedToLoad()
    {
        print("Interstitial failed");
    }

    public void onInterstitialShown()
    {
        print("Interstitial opened");
    }

    public void onInterstitialClosed()
    {
        print("Interstitial closed");
    }

    public void onInterstitialClicked()
    {
        print("Interstitial clicked");
    }
}
