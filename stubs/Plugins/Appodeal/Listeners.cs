// Stand-in for the Appodeal ads plug-in's listener interfaces (AppodealAds.Unity.Common), with the callbacks the plug-in calls.
namespace AppodealAds.Unity.Common
{
    /// <summary>
    /// The plug-in's interface also reports loading, load failure and clicks.
    /// </summary>
    public interface IInterstitialAdListener
    {
        void onInterstitialShown();
        void onInterstitialClosed();
    }

    public interface ISkippableVideoAdListener
    {
        void onSkippableVideoShown();
        void onSkippableVideoFinished();
        void onSkippableVideoClosed();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }

    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }
}
