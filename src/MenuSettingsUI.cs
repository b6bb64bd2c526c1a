/*
 * Builds the main menu's settings screen on top of BaseSettingsUI. OnInitialize creates every row,
 * groups some rows into containers and binds each row to a label key and a handler. It then adds
 * only the rows the current platform allows to ActiveNavigationOptions before InitializeNavigation
 * links them. The value handlers share one pattern: with toggleValue true they change the setting,
 * then they redraw the row's value from the resulting state. Setup's first call passes false, so
 * that call only draws the value. Rows that open other screens raise public actions. While the
 * screen is active, it listens for replay status changes so the replay row stays in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSettingsUI : BaseSettingsUI
{
	/// <summary>
	/// These actions are raised by rows that open other screens. Each one is null-checked before it
	/// is invoked, so if one is left unset its row only plays the button sound, or does nothing at
	/// all.
	/// </summary>
	public System.Action OnCreditsTapped;
	public System.Action OnTutorialTapped;

	public System.Action OnCheatsTapped;
	
	public System.Action OnControlSchemeScreenTapped;

	public System.Action OnLanguageTapped;

	[SerializeField]
	private Button cheatButton;

	[SerializeField]
	private GameObject cheatNewIcon;

	[SerializeField]
	private Button facebookButton;

	[SerializeField]
	private Text versionText;

	/// <summary>
	/// This row is kept as a field, unlike the other rows, so OnReplayStatusChanged can redraw it
	/// when recording is toggled from somewhere else.
	/// </summary>
	private ToggleSetting replaySetting;

	protected override void OnInitialize()
	{
		base.OnInitialize();

		cheatButton.onClick.AddListener(OnTapCheat);
		facebookButton.onClick.AddListener(OnTapFacebook);

		// Every row is created and set up whatever the platform; only the rows added to
		// ActiveNavigationOptions below reach InitializeNavigation.
		var fxToggle = CreateSetting();
		var qualityToggle = CreateSetting();
		var qualitySettingContainer = CreateContainer();
		qualitySettingContainer.Add(qualityToggle);

		// The effects toggle joins the quality container only where post-processing is allowed.
		// Otherwise it is still set up below but placed in no container or navigation list.
		if(PlatformDependent.AllowPostProcessing)
		{
			qualitySettingContainer.Add(fxToggle);
		}

		var languageToggle = CreateSetting();
		var vibrationToggle = CreateSetting();
		var controlSchemeToggle = CreateSetting();
		var controlSchemeScreenTunnelButton = CreateSetting();
		var controlSchemeContainer = CreateContainer();
		controlSchemeContainer.Add(controlSchemeToggle);
		controlSchemeContainer.Add(controlSchemeScreenTunnelButton);

		var controlSchemeVisible = CreateSetting();
		var tiltSensitivity = CreateSetting();
		var controlContainer = CreateContainer();
		controlContainer.Add(controlSchemeVisible);
		controlContainer.Add(tiltSensitivity);

		replaySetting = CreateSetting();
		var creditsSetting = CreateSetting();
		var tutorialSettings = CreateSetting();
		var creditsVersionContainer = CreateContainer();
		creditsVersionContainer.Add(creditsSetting);
		creditsVersionContainer.Add(tutorialSettings);

		// Each Setup call invokes its handler once with false, so the value text of every row is
		// filled from the current state right here. The control-scheme screen, credits and
		// tutorial rows pass hasValue false, which hides their value text.
		fxToggle.Setup("settings-effects", OnTapFX);
		qualityToggle.Setup("settings-graphics", OnTapQuality);
		languageToggle.Setup("settings-language", OnTapLanguage);
		vibrationToggle.Setup("settings-vibration", OnTapVibration);
		controlSchemeToggle.Setup("settings-controls", OnTapControlScheme);	
		controlSchemeVisible.Setup("settings-controls-visible", OnTapControlVisible);	
		controlSchemeScreenTunnelButton.Setup("settings-controls", OnTapControlSchemeScreen, false);
		tiltSensitivity.Setup("settings-tilt-sensitivty", OnTapTiltSensitivity);
		replaySetting.Setup("settings-replayrecording", OnTapReplay);
		creditsSetting.Setup("settings-credits", OnTapCredits, false);
		tutorialSettings.Setup("settings-tutorial", OnTapTutorial, false);

		ActiveNavigationOptions.Add(qualitySettingContainer);
		ActiveNavigationOptions.Add(languageToggle);

		if(PlatformDependent.NintendoSwitchOnDevice)
		{
			ActiveNavigationOptions.Add(vibrationToggle);
		}

		// tvOS gets the scheme picker plus the button that opens the control-scheme screen. Other
		// platforms with on-screen touch controls get the visibility and tilt rows instead, and
		// all remaining platforms get neither.
		if(PlatformDependent.tvOS)
		{
			ActiveNavigationOptions.Add(controlSchemeContainer);
		}
		else if(PlatformDependent.AllowOnScreenTouchControls)
		{
			ActiveNavigationOptions.Add(controlContainer);
		}

		if(PlatformDependent.AllowReplayRecording)
		{
			ActiveNavigationOptions.Add(replaySetting);
		}

		ActiveNavigationOptions.Add(creditsVersionContainer);

		// InitializeNavigation runs only after the list is complete. The music row's navigation is
		// then overridden so that pressing up from it reaches the cheat button, which is not one
		// of the rows added here.
		InitializeNavigation();

		var musicNavigation = musicSetting.Navigation;
		musicNavigation.mode = Navigation.Mode.Automatic;
		musicNavigation.selectOnUp = cheatButton;
		musicSetting.Navigation = musicNavigation;

		versionText.text = "v1.8." + 22;
	}

	protected override void OnActivate()
	{
		// The subscription is removed in OnDeactivate, so replay changes redraw the row only while
		// this screen is active.
		Replay.Instance.OnUseReplayStatusChanged += OnReplayStatusChanged;
		// The new-icon badge appears only in free-to-play builds when cheats were bought but not
		// yet seen. It is recomputed on every activation.
		if(PlatformDependent.FreeToPlay && PlayerData.BoughtCheats && !PlayerData.HasSeenCheats)
		{
			cheatNewIcon.gameObject.SetActive(true);
		}
		else
		{
			cheatNewIcon.gameObject.SetActive(false);
		}
	}

	protected override void OnDeactivate()
	{
		Replay.Instance.OnUseReplayStatusChanged -= OnReplayStatusChanged;
	}

	private void OnReplayStatusChanged()
	{
		// Passing false makes the row only redraw from PlayerData.UseReplayRecording, without
		// toggling recording a second time.
		OnTapReplay(false, replaySetting);
	}

	private void OnTapFacebook()
	{
		Application.OpenURL("https://social.example/studio-page");
	}

	/// <summary>
	/// With toggleValue false only the current language name is shown, nothing changes.
	/// </summary>
	private void OnTapLanguage(bool toggleValue, ToggleSetting setting)
	{
		if(toggleValue)
		{
			Localization.Instance.ChangeLanguage();
		}
		setting.Value = Localization.Instance.LanguageName;
	}

	/// <summary>
	/// The order in which effects profiles are cycled, and any wrap-around, is decided by Visual;
	/// this method only shows the resulting profile name.
	/// </summary>
	private void OnTapFX(bool toggleValue, ToggleSetting setting)
	{
		if(toggleValue)
		{
			Visual.Instance.SetNextEffectsProfile();
		}
		setting.Value = Visual.Instance.GetCurrentProfileName();
	}

	private void OnTapQuality(bool toggleValue, ToggleSetting setting)
	{
		if(toggleValue)
		{
			Visual.Instance.SetNextQualityLevel();
		}
		setting.Value = Visual.Instance.GetCurrentQualityLevelName();
	}

	private void OnTapControlScheme(bool toggleValue, ToggleSetting setting)
	{
		if(toggleValue)
		{
			PlayerData.SelectedControlScheme = PlayerData.SelectedControlScheme.Next();
		}

		// The key is built from the enum name in lower case; for example, a member named Swipe
		// would give settings-controls-swipe.
		setting.ValueKey = "settings-controls-" + PlayerData.SelectedControlScheme.ToString().ToLower();
	}

	private void OnTapControlVisible(bool toggleValue, ToggleSetting setting)
	{
		if(toggleValue)
		{
			PlayerData.ShowControls = !PlayerData.ShowControls;
		}

		// bool.ToString gives True or False, so after ToLower the key is
		// settings-show-controls-true or settings-show-controls-false.
		setting.ValueKey = "settings-show-controls-" + PlayerData.ShowControls.ToString().ToLower();
	}

	private void OnTapControlSchemeScreen(bool toggleValue, ToggleSetting setting)
	{
		if(toggleValue)
		{
			if(OnControlSchemeScreenTapped != null)
			{
				OnControlSchemeScreenTapped();
			}
		}
	}

	/// <summary>
	/// Steps sensitivity up by one and wraps past 10 back to 1. For example, 4 becomes 5 and 10
	/// becomes 1. A stored value above 10 also becomes 1, since it still exceeds 10 after the
	/// increment.
	/// </summary>
	private void OnTapTiltSensitivity(bool toggleValue, ToggleSetting setting)
	{
		if(toggleValue)
		{
			int sensitivity = PlayerData.TiltSensitivity;
			sensitivity++;
			if(sensitivity > 10)
			{
				sensitivity = 1;
			}
			PlayerData.TiltSensitivity = sensitivity;
		}

		setting.Value = PlayerData.TiltSensitivity.ToString();
	}

	/// <summary>
	/// The label is drawn from the local flag as flipped here, not reread from PlayerData after
	/// VibrationManager is called.
	/// </summary>
	private void OnTapVibration(bool toggleValue, ToggleSetting setting)
	{
		var vibrationEnabled = PlayerData.VibrationEnabled;
		if(toggleValue)
		{
			vibrationEnabled = !vibrationEnabled;
			VibrationManager.Instance.SetVibrationEnabled(vibrationEnabled);
		}

		setting.ValueKey = vibrationEnabled ? "settings-bool-on" : "settings-bool-off";
	}


	private void OnTapReplay(bool toggleValue, ToggleSetting setting)
	{
		if(toggleValue)
		{
			Replay.Instance.ToggleRecording();
		}

		// Unlike vibration, the label is read back from PlayerData after ToggleRecording, so it
		// shows whatever state Replay ended in.
		setting.ValueKey = PlayerData.UseReplayRecording ? "settings-bool-on" : "settings-bool-off";
	}

	private void OnTapCredits(bool toggleValue, ToggleSetting setting)
	{
		if(toggleValue && OnCreditsTapped != null)
		{
			OnCreditsTapped();
		}
	}

	private void OnTapTutorial(bool toggleValue, ToggleSetting setting)
	{
		if(toggleValue && OnTutorialTapped != null)
		{
			OnTutorialTapped();
		}
	}

	/// <summary>
	/// The cheat button is a plain Button rather than a ToggleSetting, so it plays the button sound
	/// itself.
	/// </summary>
	private void OnTapCheat()
	{
		Audio.PlayButtonSound();

		if(OnCheatsTapped != null)
		{
			OnCheatsTapped();
		}
	}
}
