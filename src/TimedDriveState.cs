/*
 * Runs a single-player timed run for vehicle 0. A new session sets up and starts the timer, replay
 * recording and HUD, while a resumed one only continues the timer. Both subscribe to stunt,
 * collision and camera events, which deactivation removes again. Raising the stunt multiplier adds
 * time and hitting an obstacle crashes the car. When time runs out the state moves to
 * GameOverState, first waiting for a car in mid-air to land.
 */
using System.Collections;
using UnityEngine;

public class TimedDriveState : BaseDriveState
{
    [SerializeField]
    private float runDuration;
    [SerializeField]
    private Replay replay;
    [SerializeField]
    protected HudUI hudUI;
    [SerializeField]
    protected ControlUI touchControlUI;

    protected override void OnActivate()
    {
        if (stateData.StartNewSession)
        {
            // OnTimeFinished is called when this run's timer expires.
            timer.Setup(runDuration, OnTimeFinished);
            timer.Set();
            replay.StartRecording();

            hudUI.SetTimerReference(timer);

            Analytics.GameStart();
        }
        else
        {
            timer.Continue();
        }

        touchControlUI.SetActive(true);
        touchControlUI.OnPauseTapped += OnPauseClicked;

        var vp = car.GetVehicleParent(0);

        vp.StuntDetect.OnMultiplierIncreased += OnMultiplierIncreased;
        vp.StuntDetect.OnComboEnded += OnComboEnded;
        vp.CarCollisionHandler.OnObstacleHit += OnObstacleHit;
        vp.StuntDetect.DetectStunts = true;
        vp.StuntDetect.MakeStuntStrings(true);

        // Hide HUD in cinematic
        vp.CameraController.OnCinematicStateChanged += OnCameraCinematicStateChanged;

        hudUI.SetActive(true);

        if (stateData.StartNewSession)
        {
            hudUI.StartGameSession();
        }

        base.OnActivate();
    }

    private void OnCameraCinematicStateChanged(bool cinematic)
    {
        if (cinematic)
        {
            hudUI.SetActive(false);
        }
        else
        {
            hudUI.SetActive(true);
        }
    }

    private void OnObstacleHit(int hittingPlayer)
    {
        // hittingPlayer is ignored; vehicle 0 is the one set crashing.
        car.GetVehicleParent(0).SetCrashing(true, false);
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        timer.Pause();
        hudUI.SetActive(false);
        touchControlUI.SetActive(false);
        touchControlUI.OnPauseTapped -= OnPauseClicked;

        var vp = car.GetVehicleParent(0);

        vp.StuntDetect.OnMultiplierIncreased -= OnMultiplierIncreased;
        vp.StuntDetect.OnComboEnded -= OnComboEnded;
        vp.CarCollisionHandler.OnObstacleHit -= OnObstacleHit;

        vp.CameraController.OnCinematicStateChanged -= OnCameraCinematicStateChanged;
    }

    protected override void OnActiveUpdate()
    {
        base.OnActiveUpdate();
        // Only in debug builds: holding G adds 10000 score every frame, and pressing F ends the
        // timer at once.
        if (RektBuildParameters.DEBUG_BUILD) // awsome for testing!
        {
            if (Input.GetKey(KeyCode.G))
                car.GetVehicleParent(0).StuntDetect.TotalScore += 10000;
            if (Input.GetKeyDown(KeyCode.F))
                timer.Finish();
        }
    }

    private void OnTimeFinished()
    {
        if (car.GetVehicleParent(0).StuntDetect.IsJumping)
        {
            StartCoroutine(GoToGameOverWhenPlayerLands());
        }
        else
        {
            stateMachine.GotoState<GameOverState>();
        }
    }

    private IEnumerator GoToGameOverWhenPlayerLands()
    {
        // The run is already over here, so pausing is blocked and the HUD hidden while waiting.
        pauseAllowed = false;
        hudUI.SetActive(false);
        VehicleParent vp = car.GetVehicleParent(0);

        // Checked once per frame; the state changes on the first frame the car is no longer
        // jumping.
        while (vp.StuntDetect.IsJumping)
        {
            yield return null;
        }

        stateMachine.GotoState<GameOverState>();
    }

    private void OnMultiplierIncreased(int playerId, int increment, int currentMultiplier)
    {
        // Each multiplier step extends the run by its increment.
        timer.AddTime(increment);
        ArenaEffectsManager.Instance.ReportMultiplier(playerId, currentMultiplier);
    }

    private void OnComboEnded(int playerId, bool success)
    {
        ArenaEffectsManager.Instance.ResetMultiplier(playerId, success);
    }
}
