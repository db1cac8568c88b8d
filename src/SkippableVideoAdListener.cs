/*
 * Registers itself with Appodeal on Start for skippable video callbacks and logs each event.
 * Finishing a video adds the coins of the first Video entry in adsProperties to gameCoins.
 */
using UnityEngine;
using AppodealAds.Unity.Common;
using AppodealAds.Unity.Api;
using System.Linq;

public class SkippableVideoAdListener : MonoBehaviour, ISkippableVideoAdListener {

	// Use this for initialization
	void Start () {
		Appodeal.setSkippableVideoCallbacks (this);
	}

    public void onSkippableVideoLoaded()
    {
        Debug.Log("Video loaded");
    }

    public void onSkippableVideoFailedToLoad()
    {
        Debug.Log("Video failed");
    }

    public void onSkippableVideoShown()
    {
        Debug.Log("Video shown");
    }

    public void onSkippableVideoFinished()
    {
        Debug.Log("Video closed");

		// First throws when adsProperties has no Video entry. Coins are added only in this
		// callback, not on close.
		int coins = DataManager.Instance.adsProperties.First (x => x.adType == AdsType.Video).coins;
		DataManager.Instance.gameCoins += coins;
    }

    public void onSkippableVideoClosed()
    {
        Debug.Log("Video finished");
    }
}
