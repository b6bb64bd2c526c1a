/*
 * Shows the leaderboard at the end of a multiplayer round and routes the player's choice.
 * Activation fixes the camera's look-at, removes car control, fills the leaderboard from the
 * RankInfo in the state data, subscribes three buttons and shows the UI after 1.5 seconds.
 * Deactivation unsubscribes and hides it. Exit returns to single-player, Setup opens multiplayer
 * setup, and Retry resets the level for another round.
 */
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins.Internal;

public class MultiplayerGameOverState : StateWithData<MultiplayerGameOverState.Data>
{
    public class Data : StateData
    {
        /// <summary>
        /// Ranking rows supplied by the state that opens this one, passed unchanged to the
        /// leaderboard UI.
        /// </summary>
        public List<MultiplayerRankingData> RankInfo;
    }

    [SerializeField]
    private LevelDataLibrary levelDataLibrary;
    [SerializeField]
    private GameStateMachine gameStateMachine;
    [SerializeField]
    private MultiplayerGameOverUI multiplayerGameOverUI;
    [SerializeField]
    private CameraManager cameraManager;
    [SerializeField]
    private Car carManager;
    [SerializeField]
    private DetectInput detectInput;

    protected override void OnActivate()
    {

        cameraManager.SetGameCameraStaticLookAt(true);
        carManager.SetControl(false);

        multiplayerGameOverUI.InstantiateLeaderboard(stateData.RankInfo);
        multiplayerGameOverUI.OnExitClicked += OnExitClicked;
        multiplayerGameOverUI.OnRetryClicked += OnRetryClicked;
        multiplayerGameOverUI.OnSetupClicked += OnSetupClicked;
        CoroutineHelper.Delay(() => multiplayerGameOverUI.SetActive(true), 1.5f);
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
        multiplayerGameOverUI.OnExitClicked -= OnExitClicked;
        multiplayerGameOverUI.OnRetryClicked -= OnRetryClicked;
        multiplayerGameOverUI.OnSetupClicked -= OnSetupClicked;
        multiplayerGameOverUI.SetActive(false);
    }

    private void OnExitClicked()
    {
        // Input drops back to one single-player before leaving, so the menu or level that follows
        // starts with one active player.
        detectInput.SetPlayerInputContext(DetectInput.InputContext.Singleplayer);
        detectInput.SetActivePlayerCount(1);
        if (Singleton<Car>.Instance.AnyUnlockable())
        {
            gameStateMachine.GotoState<CarSelectionState>();
        }
        else
        {
            gameStateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(new LoadLevelState.Data()
            {
                LevelName = levelDataLibrary.GetSinglePlayerLevelToLoad(),
                ContinueAction = LoadLevelState.ContinueAction.GotoMenu
            });
        }
    }

    private void OnSetupClicked()
    {
        gameStateMachine.GotoState<MultiplayerSetupState>();
    }

    private void OnRetryClicked()
    {
        // Uses the inherited stateMachine, while the other two buttons use the serialized
        // gameStateMachine.
        stateMachine.GotoState<MultiplayerResetLevelState>();
    }
}
