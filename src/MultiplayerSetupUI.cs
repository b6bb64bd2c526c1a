/*
 * Shows the chosen multiplayer level, mode, time limit and co-op highscore, and turns player input
 * into callbacks for whichever object owns the settings. Play and controls are wired as button
 * clicks. Mode, level and time limit change only through left/right navigation while their button
 * is selected, which passes the direction on. The Set methods only update labels from localization
 * keys and raise no callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This GuiState handles showing/changing the multiplayer mode and its level.
/// </summary>
public class MultiplayerSetupUI : GuiState 
{
    [SerializeField]
    private Button levelButton;

    [SerializeField]
    private Button modeButton;

    [SerializeField]
    private Button timeLimitButton;

    [SerializeField]
    private Button playButton;

    [SerializeField]
    private Button controlsButton;

    [SerializeField]
    private Text modeDescriptionLabel;

    [SerializeField]
    private Text timeLimitLabel;

    [SerializeField]
    private Text modeNameLabel;

    [SerializeField]
    private Text levelNameLabel;

    [SerializeField]
    private RectTransform setupWidget;

    [SerializeField]
    private Image levelPreviewImage;
			
    [SerializeField]
    private Text coopHighscore;

    // Click options
    public Action<MoveDirection> OnModeClicked;
    public Action<MoveDirection> OnLevelClicked;
    public Action<MoveDirection> OnTimeLimitClicked;
    public Action OnShowControlsClicked;
    public Action OnSetupDoneClicked;
    public Action OnCancelClicked;
    public Action OnSubmitClicked;

    /// <summary>
    /// Set time limit to show under the mode label. This will effect the next match.
    /// </summary>
    /// <param name="minutes"></param>
    public void SetTimeLimitLabel(int minutes)
	{
        // Zero or any negative value shows the unavailable text instead of a minute count.
        if(minutes > 0)
        {
            timeLimitLabel.text = Singleton<Localization>.Instance.LocalizationModel.GetFormattedText("multiplayer-setup-time-label", minutes);
        } else
        {
            timeLimitLabel.text = Singleton<Localization>.Instance.LocalizationModel.GetText("multiplayer-setup-time-unavailable");
        }
    }

    /// <summary>
    /// Enabling timelimit button if the mode supports time limits
    /// </summary>
    /// <param name="enable"></param>
    public void EnableTimeLimit(bool enable)
    {
        timeLimitButton.interactable = enable;
    }

    public void SetCoopHighscore(float score)
    {
        // The formatted score sits above the localized caption, separated by a newline.
        coopHighscore.text = NumberFormat.ScoreToString(score) + "\n" + Singleton<Localization>.Instance.LocalizationModel.GetText("score-coop-highscore");
    }
			
    public void EnableCoopHighscore(bool enable)
    {
        coopHighscore.gameObject.SetActive(enable);
    }

    public void SetLevel(LevelName level, Sprite previewImage)
    {
        // The key is built from the enum name in lower case, so each LevelName value needs a
        // matching localization entry with this prefix.
        levelNameLabel.text = Singleton<Localization>.Instance.LocalizationModel.GetText("levelselect-level-name-" + level.ToString().ToLower());
        levelPreviewImage.sprite = previewImage;
    }

    public void SetMode(MultiplayerModeName modeName)
    {
        // Both the name key and the description key come from the lower-case mode name, so each
        // mode needs two entries.
        modeNameLabel.text = Singleton<Localization>.Instance.LocalizationModel.GetText("multiplayer-mode-" + modeName.ToString().ToLower());
        modeDescriptionLabel.text = Singleton<Localization>.Instance.LocalizationModel.GetText(String.Concat("multiplayer-description-", modeName.ToString().ToLower()));
    }

    private void OnClickControlsButton()
	{			
        Audio.PlayButtonSound();
        if (OnShowControlsClicked != null) 
    		OnShowControlsClicked();
    }

    private void OnClickPlayButton()
	{
        Audio.PlayButtonSound();
        if(OnSetupDoneClicked != null)
            OnSetupDoneClicked();
    }

    /// <summary>
    /// Only play and controls get click listeners; the other option buttons respond through
    /// OnNavigateInput.
    /// </summary>
    protected override void OnInitialize()
    {
        playButton.onClick.AddListener(OnClickPlayButton);
		controlsButton.onClick.AddListener(OnClickControlsButton);
    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnNavigateInput(MoveDirection direction)
    {
        // Up and down return before any sound, so only horizontal presses are handled here.
        var isValidDirection = direction == MoveDirection.Left || direction == MoveDirection.Right;
		
        if(!isValidDirection)
            return;
		
        var selectedGameObject = EventSystem.current.currentSelectedGameObject;
        // The navigation sound plays for any left/right press, even when the selected object is
        // none of the three option buttons.
        Audio.PlayNavigationSound();

        if (selectedGameObject == modeButton.gameObject)
        {
            if (OnModeClicked != null) OnModeClicked(direction);
        }
        else if (selectedGameObject == timeLimitButton.gameObject)
        {
            if (OnTimeLimitClicked != null) OnTimeLimitClicked(direction);
        }
        else if(selectedGameObject == levelButton.gameObject)
        {
            if (OnLevelClicked != null) OnLevelClicked(direction);
        }
    }

    /// <summary>
    /// Cancel and submit are forwarded unchanged; with no subscriber nothing happens.
    /// </summary>
    protected override void OnCancelInput()
    {
        if(OnCancelClicked != null) OnCancelClicked();
    }

    protected override void OnSubmitInput()
    {
        if(OnSubmitClicked != null) OnSubmitClicked();
    }
}
