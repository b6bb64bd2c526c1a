// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Common): the callback interfaces
namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        /// <summary>
        /// This stub's Appodeal.show never raises this or the failed-to-load and expired calls,
        /// unlike the real SDK.
        /// </summary>
        void onRewardedVideoLoaded(bool precache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoExpired();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
        void onInterstitialExpired();
    }

    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }
}
