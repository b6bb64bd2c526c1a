/*
 * Each button, and the cancel input, raises one of the public Action fields that the owning state
 * assigns. Every tap plays the button sound, even when that field is null.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The pause menu. Time is frozen while it shows.
/// </summary>
public class GameSettingsUI : GuiState
{
    public Action OnExitTapped;
    public Action OnTapReset;
    public Action OnTapRestart;
    public Action OnTapMenu;
    public Action OnTapControls;

    [SerializeField]
    private Button resumeButton;
    [SerializeField]
    private Button resetButton;
    [SerializeField]
    private Button restartButton;
    [SerializeField]
    private Button menuButton;
    [SerializeField]
    private Button controlsButton;

    protected override void OnInitialize()
    {
        // Listeners read the field at click time, so actions assigned after OnInitialize still
        // fire.
        resumeButton.onClick.AddListener(() => Raise(OnExitTapped));
        resetButton.onClick.AddListener(() => Raise(OnTapReset));
        restartButton.onClick.AddListener(() => Raise(OnTapRestart));
        menuButton.onClick.AddListener(() => Raise(OnTapMenu));
        controlsButton.onClick.AddListener(() => Raise(OnTapControls));
    }

    protected override void OnCancelInput()
    {
        // Cancel acts the same as the resume button.
        Raise(OnExitTapped);
    }

    private void Raise(Action tapped)
    {
        Audio.PlayButtonSound();
        if (tapped != null)
        {
            tapped();
        }
    }
}
