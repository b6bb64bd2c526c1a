/*
 * Ends a single-player timed run in stages, then hands off to the debrief. Activation hooks the
 * continue tap, resets the UI and starts a coroutine. The coroutine freezes control, finalizes and
 * shows vehicle 0's score, and stops stunt detection and replay recording. It then either goes
 * straight to DebriefState or shows a continue label, where a tap plays an interstitial ad whose
 * completion or failure both lead to DebriefState.
 */
using System.Collections;
using UnityEngine;

public class GameOverState : State
{
    [SerializeField]
    private Replay replay;
    [SerializeField]
    private Car car;
    [SerializeField]
    private Score score;
    [SerializeField]
    private CameraManager cameraManager;
    [SerializeField]
    private GameoverUI gameoverUI;

    /// <summary>
    /// Makes OnContinueTapped request only one ad however often the player taps; cleared on each
    /// activation.
    /// </summary>
    private bool continueTapped;

    protected override void OnActivate()
    {
        gameoverUI.OnContinueTapped += OnContinueTapped;
        gameoverUI.SetScore("0");
        gameoverUI.RandomizeLabelText();
        gameoverUI.SetContinueLabelActive(false);
        StartCoroutine(PlayGameOverOverTime());
        gameoverUI.SetActive(true);
        continueTapped = false;
    }

    protected override void OnDeactivate()
    {
        gameoverUI.OnContinueTapped -= OnContinueTapped;
        gameoverUI.SetActive(false);
    }

    protected override void OnActiveUpdate()
    {

    }

    private IEnumerator PlayGameOverOverTime()
    {
        car.EndComboForCurrentVehicles();
        cameraManager.SetGameCameraStaticLookAt(true);
        // Waits one physics step after ending combos and fixing the camera before removing control
        // and closing the score session.
        yield return new WaitForFixedUpdate();
        car.SetControl(false);
        score.StopSession();
        score.CalculateFinalScores();
        gameoverUI.SetScore(NumberFormat.ScoreToString(car.GetVehicleParent(0).StuntDetect.TotalScore));
        yield return new WaitForSeconds(0.5f);
        // Disable Stunt detection at this point to ensure that any ongoing stunts have ended.
        car.GetVehicleParent(0).StuntDetect.DetectStunts = false;
        // About two seconds of scaled time (0.5 plus 1.5) pass between showing the score and
        // stopping the replay.
        yield return new WaitForSeconds(1.5f);
        replay.StopRecording();

        // While an ad is pending the state stays here until the player taps continue.
        if (ShowInterstitialAdvertisement())
        {
            gameoverUI.SetContinueLabelActive(true);
        }
        else
        {
            stateMachine.GotoState<DebriefState>();
        }
    }

    private void OnContinueTapped()
    {
        if (continueTapped)
            return;

        continueTapped = true;

        Advertisement.Instance.ShowAd(OnAdCompleted, OnAdFailed, Advertisement.INTERSTITIAL);
    }

    private void OnAdCompleted()
    {
        stateMachine.GotoState<DebriefState>();
    }

    private void OnAdFailed(Advertisement.FailReason reason)
    {
        stateMachine.GotoState<DebriefState>();
    }

    private bool ShowInterstitialAdvertisement()
    {
        // All four must hold, so a run scoring 0 points never shows an ad.
        if (!PlayerData.HasMadeAnyPurchase
            && PlatformDependent.FreeToPlay
            && Advertisement.Instance.CanShowInterstitial
            && car.GetVehicleParent(0).StuntDetect.TotalScore > 0.0f)
        {
            return true;
        }

        return false;
    }
}
