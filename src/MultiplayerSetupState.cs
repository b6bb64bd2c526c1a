/*
 * Multiplayer setup screen state. It loads all game mode assets from Resources once and restores
 * the saved mode and level from PlayerData. It handles setup UI events by cycling mode, level and
 * time limit, showing the controls guide, going back to car selection, or starting the level load.
 * Each choice is written straight to PlayerData, which LoadLevel reads. Handlers are subscribed on
 * activation and removed on deactivation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MultiplayerSetupState : State
{
    [SerializeField] private GameStateMachine gameStateMachine;
    [SerializeField] private MultiplayerSetupUI setupUI;
    [SerializeField] private SwitchControlGuideUI controlsUI;
    [SerializeField] private DetectInput detectInput;
    [SerializeField] private LevelDataLibrary levelDataLibrary;

    private List<BaseMultiplayerGameMode> gameModes;
    private LevelName currentlySelected;

    protected override void OnActivate()
    {
        setupUI.OnLevelClicked += OnLevelClicked;
        setupUI.OnModeClicked += OnModeClicked;
        setupUI.OnTimeLimitClicked += OnTimeLimitClicked;
        setupUI.OnSetupDoneClicked += OnSetupDoneClicked;
        setupUI.OnShowControlsClicked += OnShowControlsClicked;
        setupUI.OnCancelClicked += OnBackClicked;
        setupUI.OnSubmitClicked += OnSubmitClicked;
        controlsUI.OnClose += OnCloseControlUI;

        if (gameModes == null)
        {
            // Loaded only on the first activation; every selectable mode needs an asset here,
            // since the Find calls below expect a match.
            gameModes = new List<BaseMultiplayerGameMode>(Resources.LoadAll<BaseMultiplayerGameMode>("MultiplayerGameMode"));
        }

        // Mode comes first: for None with a multiplayer-only level, SetGameMode steps the level,
        // and SetLevel then shows the level that step saved.
        SetGameMode(PlayerData.MultiplayerSelectedMode);
        SetLevel(PlayerData.SelectedLevel);

        setupUI.SetActive(true);
    }

    private void OnCloseControlUI()
    {
        setupUI.SetActive(true);
    }

    private void OnShowControlsClicked()
    {
        if (!controlsUI.IsActive)
        {
            controlsUI.SetActive(true);
            setupUI.SetActive(false);
        }
    }

    // Submit clicks the button selected for controller input (Play, Controls), as Unity's input module does.
    private void OnSubmitClicked()
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        // Only selected objects with a Button are clicked; anything else is ignored.
        if (selected != null && selected.GetComponent<Button>() != null)
        {
            selected.GetComponent<Button>().onClick.Invoke();
        }
    }

    private void OnBackClicked()
    {
        if (!controlsUI.IsActive)
        {
            // Back is ignored while the controls guide is open.
            gameStateMachine.GotoState<MultiplayerCarSelectionState>();
        }
    }

    private void OnTimeLimitClicked(MoveDirection direction)
    {
        int step = direction == MoveDirection.Right ? 1 : -1;
        // Kept within 0 to 10: stepping right from 10 stays 10, stepping left from 0 stays 0.
        PlayerData.MultiplayerTimeLimit = Mathf.Clamp(PlayerData.MultiplayerTimeLimit + step, 0, 10);

        setupUI.SetTimeLimitLabel(PlayerData.MultiplayerTimeLimit);
    }

    private void OnModeClicked(MoveDirection direction)
    {
        MultiplayerModeName mode = PlayerData.MultiplayerSelectedMode;

        // Only the modes with an asset in Resources are offered.
        do
        {
            // Keeps stepping past modes that have no loaded asset.
            if (direction == MoveDirection.Right)
            {
                mode = mode.Next();
            }
            else
            {
                mode = mode.Previous();
            }
        }
        while (gameModes.Find(x => x.Mode == mode) == null);

        SetGameMode(mode);
    }

    private void OnLevelClicked(MoveDirection moveDir)
    {
        LevelName nextLevel = currentlySelected;
        if (moveDir == MoveDirection.Right)
        {
            nextLevel = nextLevel.Next();
        }
        else
        {
            nextLevel = nextLevel.Previous();
        }

        // Set level navigation
        currentlySelected = nextLevel;

        // The mode for the saved selection decides whether multiplayer-only levels may be chosen.
        BaseMultiplayerGameMode mode = gameModes.Find(x => x.Mode == PlayerData.MultiplayerSelectedMode);
        bool levelIsMultiplayerOnly = levelDataLibrary.IsMultiplayerOnly(nextLevel);
        bool isLevelAvailableInMultiplayer = levelDataLibrary.IsAvailableInMultiplayer(nextLevel);

        // Rejected levels recurse in the same direction until one is accepted. Multiplayer-only
        // levels are skipped when the mode disallows them, and any other level must be available
        // in multiplayer or be Random.
        if (!mode.AllowMultiplayerLevels && levelIsMultiplayerOnly)
        {
            // Level not allowed for mode
            OnLevelClicked(moveDir);
        }
        else if (isLevelAvailableInMultiplayer || nextLevel == LevelName.Random)
        {
            // Valid level, set
            SetLevel(nextLevel);
        }
        else
        {
            // Level not allowed in multiplayer
            OnLevelClicked(moveDir);
        }
    }

    private void SetLevel(LevelName level)
    {
        PlayerData.SelectedLevel = level;

        setupUI.SetLevel(level, levelDataLibrary.GetImage(level));

        currentlySelected = level;
        
        // For multiplayer-only levels, the highscore label is left as it was.
        if (!levelDataLibrary.IsMultiplayerOnly(level))
        {
            setupUI.SetCoopHighscore(Singleton<Score>.Instance.GetMultiplayerHighscore(level));
        }
    }

    private void SetGameMode(MultiplayerModeName mode)
    {
        PlayerData.MultiplayerSelectedMode = mode;

        setupUI.SetMode(mode);

        var modeSelected = gameModes.Find(x => x.Mode == PlayerData.MultiplayerSelectedMode);
        // Changing mode always resets the time limit to the mode's default, discarding a value
        // chosen before.
        PlayerData.MultiplayerTimeLimit = modeSelected.DefaultTimeLimit;

        setupUI.SetTimeLimitLabel(PlayerData.MultiplayerTimeLimit);
        setupUI.EnableTimeLimit(modeSelected.CustomizableTimeLimit);
        // The co-op highscore is shown only for ScoreAttack.
        setupUI.EnableCoopHighscore(mode == MultiplayerModeName.ScoreAttack);
        
        // Mode None cannot keep a multiplayer-only level, so the selection steps left to the next
        // accepted one.
        if (mode == MultiplayerModeName.None && levelDataLibrary.IsMultiplayerOnly(PlayerData.SelectedLevel))
        {
            OnLevelClicked(MoveDirection.Left);
        }
    }

    private void OnSetupDoneClicked()    
    {
        // The controller applet is shown for the current player count before the load state is
        // entered.
        detectInput.ShowControllerApplet(PlayerData.PlayerCount);
        LoadLevel();
    }

    private void LoadLevel()
    {
        LoadLevelState.Data data = new LoadLevelState.Data();                
        data.LevelName = PlayerData.SelectedLevel;                
        // After loading, the load state continues into multiplayer gameplay.
        data.ContinueAction = LoadLevelState.ContinueAction.GotoMultiplayerGameplayState;    
                
        stateMachine.GotoState<LoadLevelState, LoadLevelState.Data>(data);        
    }

    protected override void OnActiveUpdate()
    {
    }

    protected override void OnDeactivate()
    {
        setupUI.SetActive(false);

        // These removals mirror the subscriptions made in OnActivate.
        setupUI.OnLevelClicked -= OnLevelClicked;
        setupUI.OnModeClicked -= OnModeClicked;
        setupUI.OnTimeLimitClicked -= OnTimeLimitClicked;
        setupUI.OnSetupDoneClicked -= OnSetupDoneClicked;
        setupUI.OnShowControlsClicked -= OnShowControlsClicked;
        setupUI.OnCancelClicked -= OnBackClicked;
        setupUI.OnSubmitClicked -= OnSubmitClicked;
        controlsUI.OnClose -= OnCloseControlUI;
    }
}
