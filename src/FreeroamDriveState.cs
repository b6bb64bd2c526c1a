/*
 * Single-player free roam drive state built on BaseDriveState. A new session counts the Clock
 * collectibles in the scene for the HUD and starts a 24-hour timer; otherwise the paused timer
 * continues. It subscribes to car 0's obstacle, stunt and camera events and to the touch pause
 * button, then calls base.OnActivate last. OnDeactivate calls the base first, then pauses the
 * timer and removes the same handlers.
 */
using UnityEngine;

public class FreeroamDriveState : BaseDriveState
{
    [SerializeField] protected HudUI hudUI;
    [SerializeField] protected ControlUI touchControlUI;
    
    protected override void OnActivate()
    {
        if (stateData.StartNewSession)
        {
            int totalClocks = 0;
            // The clock total is counted only when a new session starts.
            Collectible[] collectibles = FindObjectsOfType<Collectible>();
            for (int i = 0; i < collectibles.Length; i++)
            {
                if (collectibles[i].Subject == Collectible.Type.Clock)
                {
                    totalClocks++;
                }
            }
            hudUI.SetTotalClocks(totalClocks);
            // 86400 seconds is 24 hours.
            timer.Setup(86400f, null);
            timer.Set();
            hudUI.SetTimerReference(timer);
        }
        else
        {
            timer.Continue();
        }

        VehicleParent vehicle = car.GetVehicleParent(0);
        vehicle.CarCollisionHandler.OnObstacleHit += OnObstacleHit;
        vehicle.StuntDetect.OnMultiplierIncreased += OnMultiplierIncreased;
        vehicle.StuntDetect.OnComboEnded += OnComboEnded;
        // Enabled here and disabled again in OnDeactivate and in BaseResetLevelState.
        vehicle.StuntDetect.DetectStunts = true;
        vehicle.CameraController.OnCinematicStateChanged += OnCameraCinematicStateChanged;

        touchControlUI.SetActive(true);
        touchControlUI.OnPauseTapped += OnPauseClicked;

        if (stateData.StartNewSession)
        {
            hudUI.StartGameSession();
        }

        hudUI.SetActive(true);

        // The base runs last, so pausing and car control start only after the HUD and handlers are
        // set.
        base.OnActivate();
    }
    
    private void OnCameraCinematicStateChanged(bool cinematic)
    {
        // The HUD is hidden during cinematic camera shots and shown again afterwards.
        if (cinematic)
        {
            hudUI.SetActive(false);
        }
        else
        {
            hudUI.SetActive(true);
        }
    }
    
    private void OnComboEnded(int playerId, bool success)
    {
        Singleton<ArenaEffectsManager>.Instance.ResetMultiplier(playerId, success);
    }

    private void OnMultiplierIncreased(int playerId, int increment, int currentMultiplier)
    {
        Singleton<ArenaEffectsManager>.Instance.ReportMultiplier(playerId, currentMultiplier);
    }

    private void OnObstacleHit(int hittingPlayer)
    {
        // Any obstacle hit sets car 0 crashing.
        car.GetVehicleParent(0).SetCrashing(true, false);
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        hudUI.SetActive(false);

        touchControlUI.SetActive(false);
        touchControlUI.OnPauseTapped -= OnPauseClicked;
        
        timer.Pause();

        // These removals mirror the subscriptions in OnActivate.
        VehicleParent vehicle = car.GetVehicleParent(0);
        vehicle.CarCollisionHandler.OnObstacleHit -= OnObstacleHit;
        vehicle.StuntDetect.OnMultiplierIncreased -= OnMultiplierIncreased;
        vehicle.StuntDetect.OnComboEnded -= OnComboEnded;
        vehicle.CameraController.OnCinematicStateChanged -= OnCameraCinematicStateChanged;
        vehicle.StuntDetect.DetectStunts = false;
    }
}
