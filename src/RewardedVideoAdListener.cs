using UnityEngine;
using AppodealAds.Unity.Common;
using AppodealAds.Unity.Api;
using System.Linq;

public class RewardedVideoAdListener : MonoBehaviour, IRewardedVideoAdListener {

	// Use this for initialization
	void Start () {
		Appodeal.setRewardedVideoCallbacks (this);
	}

    public void onRewardedVideoLoaded()
    {
        Debug.Log("Video loaded");
    }

    public void onRewardedVideoFailedToLoad()
    {
        Debug.Log("Video failed");
    }

    public void onRewardedVideoShown()
    {
        Debug.Log("Video shown");
    }

    public void onRewardedVideoClosed()
    {
        Debug.Log("Video closed");
		// Coins are granted on close. The amount and name passed to onRewardedVideoFinished are
		// only logged. First throws when adsProperties has no Video entry.
		int coins = DataManager.Instance.adsProperties.First (x => x.adType == AdsType.Video).coins;
		DataManager.Instance.gameCoins += coins;
    }

    /// <summary>
    /// The reward from the SDK is not added to gameCoins.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        Debug.Log("Reward: " + amount + " " + name);
    }
}
