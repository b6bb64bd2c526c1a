/*
 * Settings screens derive from this. OnInitialize hides both templates and makes the music row,
 * after which a subclass adds rows with CreateSetting and CreateContainer, appends the navigable
 * ones to ActiveNavigationOptions and calls InitializeNavigation last. Rows created after that
 * call are neither linked nor hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A settings screen of rows cloned from two templates. The music row is built here and heads the
/// navigation list; InitializeNavigation links the listed rows up and down and hides the others.
/// </summary>
public abstract class BaseSettingsUI : GuiState
{
    /// <summary>
    /// The templates stay inactive, and their clones are placed under the same parent.
    /// </summary>
    [SerializeField]
    private ToggleSetting settingTemplate;

    [SerializeField]
    private ToggleSettingContainer containerTemplate;

    protected ToggleSetting musicSetting;

    /// <summary>
    /// List order is the up/down navigation order, with the music row first.
    /// </summary>
    protected List<ISetting> ActiveNavigationOptions = new List<ISetting>();

    /// <summary>
    /// Every clone is recorded so InitializeNavigation can hide the ones that are not listed.
    /// </summary>
    private List<ToggleSetting> createdSettings = new List<ToggleSetting>();
    private List<ToggleSettingContainer> createdContainers = new List<ToggleSettingContainer>();

    protected override void OnInitialize()
    {
        settingTemplate.gameObject.SetActive(false);
        containerTemplate.gameObject.SetActive(false);

        musicSetting = CreateSetting();
        musicSetting.Setup("settings-music", OnTapMusic);
        ActiveNavigationOptions.Add(musicSetting);

        // On a language change, only the rows in ActiveNavigationOptions get their text refreshed.
        Localization.Instance.OnLanguageChanged += UpdateCopy;
    }

    protected ToggleSetting CreateSetting()
    {
        ToggleSetting setting = Instantiate(settingTemplate, settingTemplate.transform.parent);
        setting.gameObject.SetActive(true);
        createdSettings.Add(setting);
        return setting;
    }

    protected ToggleSettingContainer CreateContainer()
    {
        ToggleSettingContainer container = Instantiate(containerTemplate, containerTemplate.transform.parent);
        container.gameObject.SetActive(true);
        createdContainers.Add(container);
        return container;
    }

    protected void InitializeNavigation()
    {
        for (int i = 0; i < ActiveNavigationOptions.Count; i++)
        {
            // The first row has no up link and the last has no down link, so navigation stops
            // instead of wrapping; with three rows the middle one links to the first and the
            // third.
            Selectable up = i > 0 ? ActiveNavigationOptions[i - 1].Selectable : null;
            Selectable down = i < ActiveNavigationOptions.Count - 1 ? ActiveNavigationOptions[i + 1].Selectable : null;
            ToggleSetting setting = ActiveNavigationOptions[i] as ToggleSetting;
            // Any entry that is not a ToggleSetting is cast to ToggleSettingContainer, so any
            // other ISetting throws InvalidCastException.
            if (setting != null)
                setting.SetUpDownNavigation(up, down);
            else
                ((ToggleSettingContainer)ActiveNavigationOptions[i]).SetUpDownNavigation(up, down);
        }

        foreach (ToggleSettingContainer container in createdContainers)
        {
            if (!ActiveNavigationOptions.Contains(container))
                container.SetActive(false);
        }
        foreach (ToggleSetting setting in createdSettings)
        {
            ToggleSettingContainer parent = setting.transform.parent.GetComponent<ToggleSettingContainer>();
            // A setting inside a listed container stays visible even when it is not listed itself.
            bool listed = ActiveNavigationOptions.Contains(setting) || (parent != null && ActiveNavigationOptions.Contains(parent));
            if (!listed)
                setting.SetActive(false);
        }
    }

    private void UpdateCopy()
    {
        foreach (ISetting option in ActiveNavigationOptions)
        {
            option.UpdateCopy();
        }
    }

    private void OnTapMusic(bool toggleValue, ToggleSetting setting)
    {
        if (toggleValue)
        {
            // Only a true toggle flips the mute; the label then follows PlayerData.MuteMusic
            // either way, so a false call just refreshes the label.
            Audio.Instance.MuteMusic(!PlayerData.MuteMusic);
        }
        setting.ValueKey = PlayerData.MuteMusic ? "settings-bool-off" : "settings-bool-on";
    }
}
