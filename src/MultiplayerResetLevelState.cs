/*
 * Prepares a multiplayer round. After the base reset it resets the running game mode, picks the
 * mode matching the saved selection, spawns one car per player and then starts a fresh
 * MultiplayerDriveState session.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiplayerResetLevelState : BaseResetLevelState
{
    [SerializeField]
    private MultiplayerGameplayStateMachine gameStateMachine;

    private List<BaseMultiplayerGameMode> gameModes;

    protected override void OnActivate()
    {
        base.OnActivate();
        if (gameStateMachine.CurrentGameMode != null)
        {
            gameStateMachine.CurrentGameMode.ResetGame();
        }

        if (gameModes == null)
        {
            // Loaded from Resources on the first activation and cached for later ones.
            gameModes = new List<BaseMultiplayerGameMode>(Resources.LoadAll<BaseMultiplayerGameMode>("MultiplayerGameMode"));
        }

        // Find yields null when no loaded mode matches the saved selection.
        gameStateMachine.CurrentGameMode = gameModes.Find(x => x.Mode == PlayerData.MultiplayerSelectedMode);
    }

    protected override void GoToNextState()
    {
        gameStateMachine.GotoState<MultiplayerDriveState, BaseDriveState.Data>(new BaseDriveState.Data()
        {
            StartNewSession = true
        });
    }

    protected override void InstantiateCar()  //Multiplayer
    {

        for (int i = 0; i < PlayerData.PlayerCount; ++i)
        {
            car.SpawnCar(i);

            // Stunt detection is off for every spawned car; markers are set up only after all cars
            // exist.
            car.GetVehicleParent(i).StuntDetect.DetectStunts = false;

        }

        car.SetupPlayerMarkers();

    }
}
