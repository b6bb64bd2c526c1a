using System;
using System.Text.RegularExpressions;
using Rewired;
using UnityEngine;

/// <summary>
/// Holds the current language and input platform and the two text models loaded from Resources.
/// </summary>
public class Localization : Singleton<Localization>
{
	/// <summary>
	/// The input a text is written for. Default texts apply when a platform has no text of its own.
	/// </summary>
	public enum Platform
	{
		Default,
		Touch,
		Keyboard,
		Controller
	}

	public event Action<Platform> OnPlatformChanged;
	public event Action OnLanguageChanged;

	[SerializeField]
	private SystemLanguage[] languages = { SystemLanguage.English, SystemLanguage.German };
	[SerializeField]
	private string textsPath = "Localization/Texts";
	[SerializeField]
	private string stuntsPath = "Localization/Stunts";

	private LocalizationModel localizationModel;
	private LocalizationModel stuntsModel;
	private Platform? currentPlatform;

	// "[brake]" in a text becomes the text of key "button-brake" for the current platform.
	private static readonly Regex actionPattern = new Regex(@"\[([a-z\-]+)\]");

	public LocalizationModel LocalizationModel
	{
		get
		{
			if (localizationModel == null)
			{
				localizationModel = LoadModel(textsPath);
			}
			return localizationModel;
		}
	}

	public LocalizationModel StuntsModel
	{
		get
		{
			if (stuntsModel == null)
			{
				stuntsModel = LoadModel(stuntsPath);
			}
			return stuntsModel;
		}
	}

	public SystemLanguage CurrentLanguage
	{
		get { return languages[LanguageIndex]; }
	}

	/// <summary>
	/// The language's own name, shown in the settings.
	/// </summary>
	public string LanguageName
	{
		get { return LocalizationModel.GetText("language-name"); }
	}

	public Platform CurrentPlatform
	{
		get
		{
			if (currentPlatform == null)
			{
				currentPlatform = DefaultPlatform;
			}
			return currentPlatform.Value;
		}
	}

	/// <summary>
	/// The saved choice; on first start the system language if it is supported, else the first.
	/// </summary>
	private int LanguageIndex
	{
		get
		{
			SystemLanguage system = PlatformDependent.NintendoSwitchOnDevice ? SwitchLanguageHelper.GetSwitchSystemLanguage() : Application.systemLanguage;
			int index = PlayerData.GetInt(PlayerData.Keys.SELECTED_LANGUAGE_INDEX, Mathf.Max(0, Array.IndexOf(languages, system)));
			return index >= 0 && index < languages.Length ? index : 0;
		}
	}

	private static Platform DefaultPlatform
	{
		get
		{
			if (PlatformDependent.NintendoSwitchOnDevice)
			{
				return Platform.Controller;
			}
			return PlatformDependent.StandAlone || PlatformDependent.Editor ? Platform.Keyboard : Platform.Touch;
		}
	}

	private void OnEnable()
	{
		DetectInput.OnInputDetected += OnInputDetected;
	}

	private void OnDisable()
	{
		DetectInput.OnInputDetected -= OnInputDetected;
	}

	/// <summary>
	/// Steps to the next language, saves it and lets the screens re-read their texts.
	/// </summary>
	public void ChangeLanguage()
	{
		PlayerData.SetInt(PlayerData.Keys.SELECTED_LANGUAGE_INDEX, (LanguageIndex + 1) % languages.Length);
		if (OnLanguageChanged != null)
		{
			OnLanguageChanged();
		}
	}

	public string ReplaceActionsWithButtons(string text)
	{
		return actionPattern.Replace(text, match => LocalizationModel.GetText("button-" + match.Groups[1].Value));
	}

	private void OnInputDetected(ControllerType type)
	{
		Platform platform = type == ControllerType.Joystick ? Platform.Controller : DefaultPlatform;
		if (platform == CurrentPlatform)
		{
			return;
		}
		currentPlatform = platform;
		if (OnPlatformChanged != null)
		{
			OnPlatformChanged(platform);
		}
	}

	private static LocalizationModel LoadModel(string path)
	{
		LocalizationModel model = null;
		InternalXMLHelper.Load<LocalizationModel>(path, loaded => model = loaded, null);
		return model ?? new LocalizationModel();
	}
}
