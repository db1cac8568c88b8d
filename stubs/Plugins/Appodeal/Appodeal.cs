// Stand-in for the Appodeal ads plug-in: an ad is always loaded; show calls the registered listener's callbacks (shown, finished, closed).
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    /// <summary>
    /// Ad types are bit flags. isLoaded is always true. show(type) of a type given to initialize calls
    /// the listener registered for it, in order, before it returns true: interstitial shown, closed;
    /// skippable video shown, finished, closed; rewarded video shown, finished (RewardAmount,
    /// RewardName), closed. A type not initialized is not shown: show returns false.
    /// </summary>
    public class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int SKIPPABLE_VIDEO = 2;
        public const int REWARDED_VIDEO = 128;

        /// <summary>The reward a finished rewarded video reports.</summary>
        public const int RewardAmount = 1;
        public const string RewardName = "reward";

        static int initializedTypes;
        static IInterstitialAdListener interstitialListener;
        static ISkippableVideoAdListener skippableVideoListener;
        static IRewardedVideoAdListener rewardedVideoListener;

        /// <summary>The permissions are granted at once: the listener hears 0 (granted) for both.</summary>
        public static void requestAndroidMPermissions(IPermissionGrantedListener listener)
        {
            if (listener == null) return;
            listener.writeExternalStorageResponse(0);
            listener.accessCoarseLocationResponse(0);
        }

        public static void disableLocationPermissionCheck() { }

        public static void confirm(int adTypes) { }

        public static void initialize(string appKey, int adTypes)
        {
            initializedTypes |= adTypes;
            Debug.Log("Appodeal: initialized ad types " + adTypes);
        }

        public static void cache(int adTypes) { }

        public static bool isLoaded(int adTypes)
        {
            return true;
        }

        public static bool show(int adTypes)
        {
            if ((adTypes & REWARDED_VIDEO) != 0 && (initializedTypes & REWARDED_VIDEO) != 0)
            {
                IRewardedVideoAdListener l = rewardedVideoListener;
                if (l != null) { l.onRewardedVideoShown(); l.onRewardedVideoFinished(RewardAmount, RewardName); l.onRewardedVideoClosed(); }
                return true;
            }
            if ((adTypes & SKIPPABLE_VIDEO) != 0 && (initializedTypes & SKIPPABLE_VIDEO) != 0)
            {
                ISkippableVideoAdListener l = skippableVideoListener;
                if (l != null) { l.onSkippableVideoShown(); l.onSkippableVideoFinished(); l.onSkippableVideoClosed(); }
                return true;
            }
            if ((adTypes & INTERSTITIAL) != 0 && (initializedTypes & INTERSTITIAL) != 0)
            {
                IInterstitialAdListener l = interstitialListener;
                if (l != null) { l.onInterstitialShown(); l.onInterstitialClosed(); }
                return true;
            }
            return false;
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener) { interstitialListener = listener; }
        public static void setSkippableVideoCallbacks(ISkippableVideoAdListener listener) { skippableVideoListener = listener; }
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedVideoListener = listener; }
    }
}
