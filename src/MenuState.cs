/*
 * Each time the menu becomes the active state it spawns the menu car from the state data, runs the
 * first-run introduction if it is still pending, shows an unseen message if a session has passed
 * since the last one, and subscribes to the settings, cheat and controller events. OnDeactivate
 * undoes all of it: it removes the same handlers, hides the settings, cheats and menu, stops any
 * introduction and destroys any open message panel. Button listeners are set once in Awake; most
 * of them hand control to another state through the game state machine.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu: shows the menu car and leads by its buttons to what the game offers. Settings
/// and cheats open over the menu; the back button closes them.
/// </summary>
public class MenuState : StateWithData<MenuState.Data>
{
    /// <summary>
    /// Extra input for the menu; with no data the car spawns Standing.
    /// </summary>
    public class Data : StateData
    {
        public MenuCar.SpawnPosition MenuCarSpawnPosition;
    }

    // A message shown once after a run; its texts are "<Id>-title" and "<Id>-body" in the
    // translation data, and it highlights the menu buttons it is about.
    [Serializable]
    public class Message
    {
        public string Id;
        public Image[] Highlights;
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
    [SerializeField] private Introduction introduction;
    [SerializeField] private IntroductionUI introductionUI;
    [SerializeField] private MenuMessageUI menuMessageTemplate;
    [SerializeField] private Message[] messages;
    /// <summary>
    /// At most one panel exists at a time, because ShowMessage destroys the previous one before
    /// making a new one.
    /// </summary>
    private MenuMessageUI menuMessage;

    /// <summary>
    /// Listeners are added here rather than in OnActivate, so activating the menu again does not
    /// stack a second copy of each one.
    /// </summary>
    private void Awake()
    {
        playButton.onClick.AddListener(() => gameStateMachine.GotoState<CarSelectionState>());
        modeButton.onClick.AddListener(OnModeTapped);
        multiplayerButton.onClick.AddListener(() => gameStateMachine.GotoState<MultiplayerCarSelectionState>());
        settingsButton.onClick.AddListener(() => ShowSettings(true));
        statsButton.onClick.AddListener(() => gameStateMachine.GotoState<StatsState>());
        spinButton.onClick.AddListener(() => gameStateMachine.GotoState<SpinState>());
        backButton.onClick.AddListener(OnBackTapped);
    }

    protected override void OnActivate()
    {
        MenuCar menuCar = Car.Instance.SpawnMenuCar(stateData != null ? stateData.MenuCarSpawnPosition : MenuCar.SpawnPosition.Standing);
        if (!PlayerData.HasCompletedIntroduction)
        {
            StartIntroduction(menuCar);
        }
        // Only after at least one session since a message was closed, because closing one sets the
        // count back to 0.
        if (PlayerData.SessionsSinceLastMessage > 0)
        {
            ShowNextMessage();
        }
        // Each += here has a matching -= in OnDeactivate; if an activation is not followed by a
        // deactivation, the handlers run twice.
        settingsUI.OnCreditsTapped += OnCreditsTapped;
        settingsUI.OnCheatsTapped += OnCheatsTapped;
        settingsUI.OnTutorialTapped += OnTutorialTapped;
        ReInput.ControllerConnectedEvent += CountPlayers;
        ReInput.ControllerDisconnectedEvent += CountPlayers;
        cheatUI.OnBackTapped += OnBackTapped;
        cheatUI.OnCheatEntered += OnCheatEntered;
        cheatUI.OnResetCheats += OnResetCheats;
        modeText.text = PlayerData.SelectedMode.ToString();
        ShowSettings(false);
    }

    protected override void OnDeactivate()
    {
        settingsUI.OnCreditsTapped -= OnCreditsTapped;
        settingsUI.OnCheatsTapped -= OnCheatsTapped;
        settingsUI.OnTutorialTapped -= OnTutorialTapped;
        ReInput.ControllerConnectedEvent -= CountPlayers;
        ReInput.ControllerDisconnectedEvent -= CountPlayers;
        cheatUI.OnBackTapped -= OnBackTapped;
        cheatUI.OnCheatEntered -= OnCheatEntered;
        cheatUI.OnResetCheats -= OnResetCheats;
        settingsUI.SetActive(false);
        cheatUI.SetActive(false);
        menuUI.SetActive(false);
        StopIntroduction();
        HideMessage();
    }

    // The first message not seen yet, over the menu; closing it marks it seen.
    private void ShowNextMessage()
    {
        // The array's order sets priority; null when every message has been seen, and then nothing
        // shows.
        Message message = Array.Find(messages, m => !PlayerData.HasSeenMessage(m.Id));
        if (message != null)
        {
            // ShowMessage has already set OnClosed to HideMessage, so closing first destroys the
            // panel and then marks the message seen.
            ShowMessage(message.Id, menuUI.transform, message.Highlights).OnClosed += () =>
            {
                PlayerData.SetMessageSeen(message.Id);
                PlayerData.SessionsSinceLastMessage = 0;
            };
        }
    }

    private void OnCreditsTapped()
    {
        // Credits are tapped from the settings, while menuUI is hidden, so the panel is placed
        // beside the template rather than under menuUI.
        ShowMessage("credits", menuMessageTemplate.transform.parent, null).Open();
    }

    // A message panel serves once, so each message gets a copy of the template, gone when closed.
    private MenuMessageUI ShowMessage(string id, Transform parent, Image[] highlights)
    {
        HideMessage();
        menuMessage = Instantiate(menuMessageTemplate, parent);
        LocalizationModel texts = Localization.Instance.LocalizationModel;
        menuMessage.Setup(id, texts.GetText(id + "-title"), texts.GetText(id + "-body"), highlights);
        menuMessage.OnClosed = HideMessage;
        return menuMessage;
    }

    /// <summary>
    /// The field stays set, but once the destroy takes effect Unity's null check reports it as
    /// null, so a later call does nothing.
    /// </summary>
    private void HideMessage()
    {
        if (menuMessage != null)
        {
            Destroy(menuMessage.gameObject);
        }
    }

    // The first-run introduction runs over the menu with the menu car held in the air.
    private void StartIntroduction(MenuCar menuCar)
    {
        // Both are turned off again in StopIntroduction.
        menuCar.VehicleParent.CanControl = true;
        menuCar.VehicleParent.StuntDetect.DetectStunts = true;
        // Stunts report to the arena, which a run's level reset sets up.
        ArenaEffectsManager.Instance.ResetVisuals();
        introductionUI.SetActive(true);
        introduction.enabled = true;
        introduction.Initialize(menuCar, introductionUI);
        // A non-null OnComplete also marks the introduction as running; StopIntroduction checks
        // it.
        introduction.OnComplete = OnIntroductionComplete;
    }

    private void OnIntroductionComplete()
    {
        PlayerData.HasCompletedIntroduction = true;
        StopIntroduction();
    }

    private void StopIntroduction()
    {
        // After a completed introduction OnComplete is already null, so the call in OnDeactivate
        // returns here and the analytics event is not sent twice.
        if (introduction.OnComplete == null)
        {
            return;
        }
        introduction.OnComplete = null;
        introduction.enabled = false;
        // Stopped at its end it is completed, stopped before it a skip.
        Analytics.TutorialIntroduction(0, PlayerData.HasCompletedIntroduction, !PlayerData.HasCompletedIntroduction);
        introduction.Deinitialize();
        introductionUI.SetActive(false);
        MenuCar menuCar = Car.Instance.MenuCar;
        if (menuCar != null)
        {
            menuCar.VehicleParent.CanControl = false;
            menuCar.VehicleParent.StuntDetect.DetectStunts = false;
        }
    }

    // One multiplayer player per joystick, shown on the multiplayer button.
    private void CountPlayers(ControllerStatusChangedEventArgs args)
    {
        // Every connect or disconnect recounts all joysticks rather than adding or subtracting
        // one; the event args are ignored.
        PlayerData.PlayerCount = ReInput.controllers.Joysticks.Count;
    }

    private void OnModeTapped()
    {
        PlayerData.SelectedMode = PlayerData.SelectedMode.Next();
        modeText.text = PlayerData.SelectedMode.ToString();
    }

    private void ShowSettings(bool show)
    {
        // The menu and the settings are never shown together, and the back button shows only with
        // the settings.
        menuUI.SetActive(!show);
        backButton.gameObject.SetActive(show);
        settingsUI.SetActive(show);
    }

    private void OnCheatsTapped()
    {
        settingsUI.SetActive(false);
        cheatUI.SetActive(true);
    }

    /// <summary>
    /// From cheats it goes back to settings; from settings it goes back to the menu.
    /// </summary>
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

    // Replays the introduction from its start over the menu.
    private void OnTutorialTapped()
    {
        // Cleared before stopping, so an introduction still running is reported as skipped;
        // finishing the new one sets the flag again.
        PlayerData.HasCompletedIntroduction = false;
        ShowSettings(false);
        StopIntroduction();
        StartIntroduction(Car.Instance.MenuCar);
    }

    private void OnCheatEntered(string code)
    {
        CheatData cheat = Cheat.EnterCode(code);
        if (cheat != null)
        {
            // The cheat's name flashes only when the code matched, but the background flashes for
            // any code entered.
            cheatUI.FlashCheatName(cheat.Type.ToString());
        }
        cheatUI.FlashButtonBackground();
        // Refreshed whether or not the code matched, as after a reset.
        RefreshCheats();
    }

    private void OnResetCheats()
    {
        Cheat.ResetCheats();
        RefreshCheats();
    }

    private void RefreshCheats()
    {
        cheatUI.UpdateCheats();
        cheatUI.UpdateCheatList();
        cheatUI.UpdateHighscoreInfo();
    }
}
