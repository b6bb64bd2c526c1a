/*
 * Freezes gameplay while the pause menu is open and routes its buttons. Activation zeroes the time
 * scale, mutes the engine, pauses replay recording and subscribes the menu and controls-guide
 * events, and deactivation undoes each of these. Resume and reset return to the drive state
 * without a new session, restart goes through the level reset, and menu reloads the single-player
 * level.
 */
using UnityEngine;

public class PauseState : State
{
    [SerializeField]
    private GameStateMachine gameStateMachine;
    [SerializeField]
    private Car car;
    [SerializeField]
    private Replay replay;
    [SerializeField]
    private GameSettingsUI pauseUI;
    [SerializeField]
    private SwitchControlGuideUI controlsUI;
    [SerializeField]
    private LevelDataLibrary levelDataLibrary;
    [SerializeField]
    private DetectInput detectInput;

    protected override void OnActivate()
    {
        // A time scale of 0 stops scaled time and physics; OnDeactivate sets it to 1, not back to
        // any earlier value.
        Time.timeScale = 0.0f;
        Audio.Instance.MuteCarEngine(true);
        replay.PauseRecording();
        pauseUI.SetActive(true);
        pauseUI.OnTapReset += OnTapReset;
        pauseUI.OnExitTapped += OnExitTapped;
        pauseUI.OnTapMenu += OnTapMenu;
        pauseUI.OnTapRestart += OnTapRestart;
        pauseUI.OnTapControls += OnTapControls;
        controlsUI.OnClose += OnCloseControls;
    }

    protected override void OnDeactivate()
    {
        Time.timeScale = 1.0f;
        Audio.Instance.MuteCarEngine(false);
        replay.ResumeRecording();
        pauseUI.SetActive(false);
        pauseUI.OnTapReset -= OnTapReset;
        pauseUI.OnExitTapped -= OnExitTapped;
        pauseUI.OnTapMenu -= OnTapMenu;
        pauseUI.OnTapRestart -= OnTapRestart;
        pauseUI.OnTapControls -= OnTapControls;
        controlsUI.OnClose -= OnCloseControls;
    }

    protected override void OnActiveUpdate()
    {
    }

    private void OnCloseControls()
    {
        pauseUI.SetActive(true);
    }

    private void OnExitTapped()
    {
        // StartNewSession false makes the drive state continue its timer instead of setting up a
        // new run.
        stateMachine.GotoState<BaseDriveState, BaseDriveState.Data>(new BaseDriveState.Data
        {
            StartNewSession = false
        });
    }

    private void OnTapMenu()
    {
        detectInput.SetPlayerInputContext(DetectInput.InputContext.Singleplayer);
        detectInput.SetActivePlayerCount(1);
        gameStateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(new LoadLevelState.Data()
        {
            LevelName = levelDataLibrary.GetSinglePlayerLevelToLoad(),
            ContinueAction = LoadLevelState.ContinueAction.GotoMenu
        });

    }

    private void OnTapRestart()
    {
        stateMachine.GotoState<BaseResetLevelState>();
    }

    private void OnTapReset()
    {
        stateMachine.GotoState<BaseDriveState, BaseDriveState.Data>(new BaseDriveState.Data
        {
            StartNewSession = false
        });

        if (car.Singleplayer)
        {
            // In single player only vehicle 0 is respawned, found by its index; otherwise cars 0
            // to ActiveCarCount-1 are respawned.
            int vehicleIndex = car.GetVehicleIndex(car.GetVehicleParent(0));
            car.RespawnCar(vehicleIndex);
        }
        else
        {
            for (int i = 0; i < car.ActiveCarCount; ++i)
            {
                car.RespawnCar(i);
            }
        }
    }

    private void OnTapControls()
    {
        // The pause panel is hidden while the guide shows, and OnCloseControls brings it back.
        if (!controlsUI.IsActive)
        {
            controlsUI.SetActive(true);
            pauseUI.SetActive(false);
        }
    }
}
