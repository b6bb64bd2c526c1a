using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Multiplayer driving: a new session starts the machine's game mode and a player panel per car,
/// with a timer when a time limit is set (its end finishes the game). Each frame the mode is updated
/// and its scores shown; when the mode finishes, its ranking goes to the game over.
/// </summary>
public class MultiplayerDriveState : BaseDriveState
{
    [SerializeField] private MultiplayerGameplayStateMachine gameplayStateMachine;
    [SerializeField] private MultiplayerDriveUI driveUI;

    private bool playerUICreated;

    private BaseMultiplayerGameMode GameMode
    {
        get { return gameplayStateMachine.CurrentGameMode; }
    }

    protected override void OnActivate()
    {
        driveUI.SetActive(true);
        if (stateData.StartNewSession)
        {
            // A retry after the game over comes back here with the camera still on its look-at.
            cameraManager.SetGameCameraStaticLookAt(false);
            GameMode.Initialize(car, OnGameModeFinished);
            GameMode.Activate();
            GameMode.StartGame();
            if (playerUICreated)
            {
                driveUI.DestroyPlayerUI();
            }
            driveUI.CreatePlayerUI(car.ActiveCarCount);
            playerUICreated = true;
            bool timeLimited = GameMode.CustomizableTimeLimit && PlayerData.MultiplayerTimeLimit > 0;
            timer.Setup(timeLimited ? PlayerData.MultiplayerTimeLimit * 60f : 86400f, timeLimited ? GameMode.FinishGame : (System.Action)null);
            timer.Set();
            driveUI.SetTimeLabelVisible(timeLimited);
        }
        else
        {
            timer.Continue();
        }
        for (int i = 0; i < car.ActiveCarCount; i++)
        {
            car.GetVehicleParent(i).StuntDetect.DetectStunts = true;
            car.GetVehicleParent(i).StuntDetect.OnMultiplierIncreased += OnMultiplierIncreased;
            car.GetVehicleParent(i).StuntDetect.OnComboEnded += OnComboEnded;
        }
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        for (int i = 0; i < car.ActiveCarCount; i++)
        {
            car.GetVehicleParent(i).StuntDetect.OnMultiplierIncreased -= OnMultiplierIncreased;
            car.GetVehicleParent(i).StuntDetect.OnComboEnded -= OnComboEnded;
        }
        timer.Pause();
        driveUI.SetActive(false);
    }

    protected override void OnActiveUpdate()
    {
        base.OnActiveUpdate();
        if (!IsActive)
        {
            return;
        }
        GameMode.UpdateGame();
        // The mode may finish the game inside UpdateGame, leaving this state.
        if (!IsActive)
        {
            return;
        }
        for (int i = 0; i < car.ActiveCarCount; i++)
        {
            MultiplayerData data = new MultiplayerData { PlayerID = i, GameModeScore = GameMode.GetPlayerScore(i) };
            data.ScoreChange = GameMode.GetPlayerScoreChange(i, out data.ScoreChanged);
            driveUI.UpdateInfo(data);
            if (GameMode.ShowComboBanking)
            {
                driveUI.UpdatePlayerComboCooldown(i, Mathf.CeilToInt(car.GetVehicleParent(i).StuntDetect.ComboTimeLeft));
            }
        }
        int seconds = Mathf.CeilToInt(timer.TimeLeft);
        driveUI.UpdateTimeRemainingText(string.Format("{0}:{1:00}", seconds / 60, seconds % 60));
    }

    private void OnMultiplierIncreased(int playerId, int increment, int currentMultiplier)
    {
        ArenaEffectsManager.Instance.ReportMultiplier(playerId, currentMultiplier);
    }

    private void OnComboEnded(int playerId, bool success)
    {
        ArenaEffectsManager.Instance.ResetMultiplier(playerId, success);
    }

    private void OnGameModeFinished(List<MultiplayerRankingData> ranking)
    {
        stateMachine.GotoState<MultiplayerGameOverState, MultiplayerGameOverState.Data>(new MultiplayerGameOverState.Data
        {
            RankInfo = ranking
        });
    }
}
