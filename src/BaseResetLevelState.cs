/*
 * Loading state that resets the level and respawns car 0. It moves to the briefing after
 * defaultLoadDuration seconds, or sooner when a mouse click or the loading UI skips. Activation
 * forces a full garbage collection and unloads unused assets while the loading screen is shown.
 */
using System;
using UnityEngine;

public class BaseResetLevelState : State
{
    [SerializeField] private float defaultLoadDuration;
    [SerializeField] protected LoadingUI loadingUI;
    [SerializeField] protected Car car;

    protected override void OnActivate()
    {
        loadingUI.OnSkipLoading += SkipLoading;
        loadingUI.SetActive(true);

        GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
        Resources.UnloadUnusedAssets();

        Singleton<Level>.Instance.ResetLevel();
        // Existing vehicles are removed before InstantiateCar spawns car 0.
        if (car.ActiveCarCount > 0)
        {
            car.RemoveVehicles();
        }
        InstantiateCar();
    }

    protected virtual void InstantiateCar()
    {
        car.SpawnCar(0);
        // Stunt detection stays off while loading; the drive state turns it back on.
        car.GetVehicleParent(0).StuntDetect.DetectStunts = false;
    }

    protected override void OnDeactivate()
    {
        loadingUI.SetActive(false);
        loadingUI.OnSkipLoading -= SkipLoading;
    }

    protected override void OnActiveUpdate()
    {
        if (timeInState > defaultLoadDuration)
        {
            GoToNextState();
        }
        else if (Input.GetMouseButtonDown(0))
        {
            SkipLoading();
        }
    }

    protected void SkipLoading()
    {
        // Every skip, from a click or the loading UI, unlocks the Impatient achievement.
        Singleton<Score>.Instance.GameServices.UnlockAchievement(Achievement.Impatient);
        GoToNextState();
    }

    protected virtual void GoToNextState()
    {
        stateMachine.GotoState<BaseBriefingState>();
    }
}
