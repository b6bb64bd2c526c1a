/*
 * Wraps the Appodeal SDK to show interstitial and rewarded video ads from one singleton that also
 * receives the SDK's callbacks. Initialize must run before ShowAd; until then ShowAd returns
 * without doing anything. ShowAd pauses the game, stores the caller's callbacks and starts the ad.
 * The SDK close and expire callbacks, and a check half a second after the app regains focus, all
 * lead to HandleAdvertisementEnding. That method clears ShowingAd and shows a confirmation widget;
 * once the widget is confirmed it runs the stored callback and restores time scale and music.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

using System;
using UnityEngine;

public class Advertisement : Singleton<Advertisement>, IRewardedVideoAdListener, IInterstitialAdListener, IPermissionGrantedListener {

    public enum FailReason {
        None,
        NotLoaded,
        Cancelled,
        Unknown
    }

    [SerializeField]
    private LoaderOverlay loader;
    [SerializeField]
    private ConfirmWidgetUI confirmWidget;

    private const string APP_KEY = "YOUR_APPODEAL_APP_KEY";
    /// <summary>
    /// Cooldown in real seconds between interstitials; previousInterstitialShowTime starts at 0, so
    /// no interstitial qualifies during the first 130 seconds after startup.
    /// </summary>
    private const float INTERSTITIAL_TIMEOUT_SECONDS = 130f;

    public static int INTERSTITIAL => Appodeal.INTERSTITIAL;
    public static int REWARDED_VIDEO => Appodeal.REWARDED_VIDEO;
    public bool ShowingAd { get; private set; }
    /// <summary>
    /// When set, the SDK load checks are skipped and ShowAd reports a successful ad after one
    /// unscaled second.
    /// </summary>
    public bool TestFlowInEditor { get; set; }
    public bool TestAdvertisements {
        get { return testing; }
        set { testing = value; Appodeal.setTesting( value ); }
    }
    public bool CanShowInterstitial {
        // Uses realtimeSinceStartup, which keeps running while timeScale is 0. Example: last
        // interstitial at 100 s, now 200 s, gives 100, which is not above 130, so this is false.
        get { return initialized && (( Appodeal.isLoaded( INTERSTITIAL ) && Appodeal.canShow( INTERSTITIAL ) ) || TestFlowInEditor) && Time.realtimeSinceStartup - previousInterstitialShowTime > INTERSTITIAL_TIMEOUT_SECONDS; }
    }
    public bool CanShowRewardedVideo {
        get { return initialized && (( Appodeal.isLoaded( REWARDED_VIDEO ) && Appodeal.canShow( REWARDED_VIDEO ) ) || TestFlowInEditor); }
    }

    private Action onRewardedVideoEndedCallback;
    private Action<FailReason> onRewardedVideoFailedCallback;
    private float originalTimeScale;
    private bool originalMuteMusic;
    private float previousInterstitialShowTime;
    /// <summary>
    /// Ad type passed to Appodeal.hide when the focus check finds an ad still marked as showing.
    /// </summary>
    private int currentlyShowing;

    /// <summary>
    /// Stops a focus event and a pause event arriving together from scheduling two checks.
    /// </summary>
    private bool checkingForAdShowFail;
    private bool testing;
    private bool showLogs;
    private bool initialized;

    /// <summary>
    /// In non-debug builds, SDK logging and test mode are forced off. Auto-caching is enabled
    /// before initialize, and the listeners are registered afterwards. The user's GDPR consent
    /// comes from PlayerData.
    /// </summary>
    public void Initialize() {
        if (RektBuildParameters.DEBUG_BUILD) {
            Appodeal.setLogLevel(showLogs ? Appodeal.LogLevel.Debug : Appodeal.LogLevel.None);
        } else {
            Appodeal.setLogLevel(Appodeal.LogLevel.None);
            Appodeal.setTesting(false);
            showLogs = false;
        }

        Appodeal.setAutoCache(REWARDED_VIDEO, true);
        Appodeal.setAutoCache(INTERSTITIAL, true);
        initialized = true;
        Appodeal.initialize(APP_KEY, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, PlayerData.GDPRConsent);
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setTriggerOnLoadedOnPrecache(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO, false); //BUG: Set to false to avoid list out of bounds error in Appodeal.isLoaded
    }

    public void ShowTestScreen() {
        Appodeal.showTestScreen();
    }

    /// <summary>
    /// Returns silently, with neither callback run, while an ad is showing or before Initialize.
    /// The type defaults to rewarded video.
    /// </summary>
    public void ShowAd(Action onAdCompleted, Action<FailReason> onAdShowFailed = null, int type = Appodeal.REWARDED_VIDEO) {
        if (ShowingAd || !initialized)
            return;

        // Free version: give reward but don't show ad
        if (!PlatformDependent.FreeToPlay) {
            onAdCompleted();
            return;
        }

        // Paused here and undone by RestoreGame only after the confirmation widget's callback
        // runs.
        loader.Show();
        PauseGame();
        
        //BUG: For older devices free up memory before try to show an ad to avoid out of memory error on ad showing
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        // Set before Appodeal.show, so the SDK callbacks and the focus check find ShowingAd true.
        ShowingAd = true;
        onRewardedVideoEndedCallback = onAdCompleted;
        onRewardedVideoFailedCallback = onAdShowFailed;
        if (TestFlowInEditor) {
            CoroutineHelper.DelayUnscaled(() => HandleAdvertisementEnding(true), 1);
        } else if (Appodeal.isLoaded(type) && Appodeal.canShow(type)) {
            // The cooldown timestamp is recorded only when an interstitial really starts.
            if (type == INTERSTITIAL)
                previousInterstitialShowTime = Time.realtimeSinceStartup;

            currentlyShowing = type;
            Appodeal.show(type);
        } else {
            // Not ready: goes straight to the error widget, after which onAdShowFailed receives
            // NotLoaded.
            HandleAdvertisementEnding(false, FailReason.NotLoaded);
        }
    }

    /// <summary>
    /// After a 0.5 s unscaled delay, CheckIfAdWasShowing treats an ad that is still marked as
    /// showing as cancelled.
    /// </summary>
    private void OnApplicationFocus(bool focus) {
        if (focus && !checkingForAdShowFail) {
            checkingForAdShowFail = true;
            CoroutineHelper.DelayUnscaled(() => CheckIfAdWasShowing(), 0.5f);
        }
    }

    private void OnApplicationPause(bool pause) {
        if (!pause && !checkingForAdShowFail) {
            checkingForAdShowFail = true;
            CoroutineHelper.DelayUnscaled(() => CheckIfAdWasShowing(), 0.5f);
        }
    }

    private void CheckIfAdWasShowing() {
        Log( "CheckIfAdWasShowing ShowingAd " + ShowingAd);
        if (ShowingAd) {
            Appodeal.hide( currentlyShowing );
            HandleAdvertisementEnding(false, FailReason.Cancelled );
        }

        checkingForAdShowFail = false;
    }

    /// <summary>
    /// A second call after ShowingAd was cleared, for example a close callback arriving after the
    /// focus check, only hides the loader. ShowingAd is cleared before the widget opens, so
    /// duplicate calls take that path. The callbacks, loader hide and game restore all wait until
    /// the player confirms the widget.
    /// </summary>
    private void HandleAdvertisementEnding(bool success, FailReason failReason = FailReason.None) {
        if (!ShowingAd) {
            loader.Hide();
            Log("[HandleAdvertisementEnding] success: " + success + ", but video ad ad isn't playing");
            return;
        }

        Log("HandleAdvertisementEnding rewardPlayer " + success + " failReason " + failReason);
        ShowingAd = false;
        confirmWidget.Show(success ? "confirm-ad-finished" : "confirm-ad-error", success, () => {
            if( success ) {
                if( onRewardedVideoEndedCallback != null )
                    onRewardedVideoEndedCallback();
            }
            else {
                if( onRewardedVideoFailedCallback != null ) 
                    onRewardedVideoFailedCallback( failReason );
            }

            loader.Hide();
            RestoreGame();
        } );
    }

    /// <summary>
    /// Saves the music setting and time scale so RestoreGame can put back exactly what was there.
    /// </summary>
    private void PauseGame() {
        originalMuteMusic = PlayerData.MuteMusic;
        originalTimeScale = Time.timeScale;
        Audio.Instance.MuteMusic( true );
        Time.timeScale = 0f;
    }

    private void RestoreGame() {
        Audio.Instance.MuteMusic( originalMuteMusic );
        Time.timeScale = originalTimeScale;
    }

    public void onRewardedVideoLoaded(bool precache) {
        Log( "onRewardedVideoLoaded precache " + precache);
    }

    public void onRewardedVideoFailedToLoad() {
        Log( "onRewardedVideoFailedToLoad");
    }

    public void onRewardedVideoShown() {
        Log( "onRewardedVideoShown");
    }

    public void onRewardedVideoFinished(double amount, string name) {
        Log( "onRewardedVideoFinished amount " + amount + " name " + name);
    }

    /// <summary>
    /// The finished flag decides between reward and failure; on failure, the reason passed is None.
    /// </summary>
    public void onRewardedVideoClosed(bool finished) {
        Log( "onRewardedVideoClosed finished " + finished);
        HandleAdvertisementEnding( finished );
    }

    public void onRewardedVideoExpired() {
        Log("onRewardedVideoExpired");
        // An expired video counts as cancelled.
        HandleAdvertisementEnding(false, FailReason.Cancelled);
    }

    public void onInterstitialLoaded(bool isPrecache) {
        Log( "onInterstitialLoaded precache " + isPrecache);
    }

    public void onInterstitialFailedToLoad() {
        Log( "onInterstitialFailedToLoad");
    }

    public void onInterstitialShown() {
        Log( "onInterstitialShown");
    }

    public void onInterstitialClosed() {
        Log( "onInterstitialClosed");
        // Any interstitial close counts as success.
        HandleAdvertisementEnding( true );
    }

    public void onInterstitialClicked() {
        Log( "onInterstitialClicked");
    }

    public void onInterstitialExpired() {
        Log( "onInterstitialExpired");
    }

    private void Log(string s) {
        if (showLogs)
            Debug.Log( s );
    }

    /// <summary>
    /// Permission listener responses are only logged.
    /// </summary>
    public void writeExternalStorageResponse(int result) {
        Log( "writeExternalStorageResponse " + result);
    }

    public void accessCoarseLocationResponse(int result) {
        Log( "accessCoarseLocationResponse " + result);
    }
}
