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
    }

    /// <summary>
    /// Coins are granted only for a video watched to the end. They come from the Video entry of
    /// adsProperties; the amount and name from the SDK are only logged. First throws when
    /// adsProperties has no Video entry.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        Debug.Log("Reward: " + amount + " " + name);
		int coins = DataManager.Instance.adsProperties.First (x => x.adType == AdsType.Video).coins;
		DataManager.Instance.gameCoins += coins;
    }
}
