using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu: shows the menu car and leads by its buttons to what the game offers. Settings
/// and cheats open over the menu; the back button closes them.
/// </summary>
public class MenuState : StateWithData<MenuState.Data>
{
    public class Data : StateData
    {
        public MenuCar.SpawnPosition MenuCarSpawnPosition;
    }

    [SerializeField] private GameStateMachine gameStateMachine;
    [SerializeField] private GameObject menuUI;
    [SerializeField] private Button playButton;
    [SerializeField] private Button modeButton;
    [SerializeField] private Text modeText;
    [SerializeField] private Button multiplayerButton;
    [SerializeField] private Button settingsButton;
    [SerializeField] private Button statsButton;
    [SerializeField] private Button spinButton;
    [SerializeField] private Button backButton;
    [SerializeField] private MenuSettingsUI settingsUI;
    [SerializeField] private CheatUI cheatUI;

    private void Awake()
    {
        playButton.onClick.AddListener(() => gameStateMachine.GotoState<CarSelectionState>());
        modeButton.onClick.AddListener(OnModeTapped);
        multiplayerButton.onClick.AddListener(() => gameStateMachine.GotoState<MultiplayerSetupState>());
        settingsButton.onClick.AddListener(() => ShowSettings(true));
        statsButton.onClick.AddListener(() => gameStateMachine.GotoState<StatsState>());
        spinButton.onClick.AddListener(() => gameStateMachine.GotoState<SpinState>());
        backButton.onClick.AddListener(OnBackTapped);
    }

    protected override void OnActivate()
    {
        Car.Instance.SpawnMenuCar(stateData != null ? stateData.MenuCarSpawnPosition : MenuCar.SpawnPosition.Standing);
        settingsUI.OnCheatsTapped += OnCheatsTapped;
        cheatUI.OnBackTapped += OnBackTapped;
        cheatUI.OnCheatEntered += OnCheatEntered;
        cheatUI.OnResetCheats += OnResetCheats;
        modeText.text = PlayerData.SelectedMode.ToString();
        ShowSettings(false);
    }

    protected override void OnDeactivate()
    {
        settingsUI.OnCheatsTapped -= OnCheatsTapped;
        cheatUI.OnBackTapped -= OnBackTapped;
        cheatUI.OnCheatEntered -= OnCheatEntered;
        cheatUI.OnResetCheats -= OnResetCheats;
        settingsUI.SetActive(false);
        cheatUI.SetActive(false);
        menuUI.SetActive(false);
    }

    private void OnModeTapped()
    {
        PlayerData.SelectedMode = PlayerData.SelectedMode.Next();
        modeText.text = PlayerData.SelectedMode.ToString();
    }

    private void ShowSettings(bool show)
    {
        menuUI.SetActive(!show);
        backButton.gameObject.SetActive(show);
        settingsUI.SetActive(show);
    }

    private void OnCheatsTapped()
    {
        settingsUI.SetActive(false);
        cheatUI.SetActive(true);
    }

    private void OnBackTapped()
    {
        if (cheatUI.IsActive)
        {
            cheatUI.SetActive(false);
            settingsUI.SetActive(true);
        }
        else
        {
            ShowSettings(false);
        }
    }

    private void OnCheatEntered(string code)
    {
        CheatData cheat = Cheat.EnterCode(code);
        if (cheat != null)
        {
            cheatUI.FlashCheatName(cheat.Type.ToString());
        }
        cheatUI.FlashButtonBackground();
        cheatUI.UpdateCheats();
        cheatUI.UpdateCheatList();
        cheatUI.UpdateHighscoreInfo();
    }

    private void OnResetCheats()
    {
        Cheat.ResetCheats();
        cheatUI.UpdateCheats();
        cheatUI.UpdateCheatList();
        cheatUI.UpdateHighscoreInfo();
    }
}
