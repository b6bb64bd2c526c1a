using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen controls while driving: the pause button and the control hints, found by name, shown
/// when the "show controls" setting is on or a tutorial hint points at them.
/// </summary>
public class ControlUI : GuiState
{
    public Action OnPauseTapped;

    [SerializeField]
    private Button pauseButton;
    [SerializeField]
    private CanvasGroup[] buttons;

    protected override void OnInitialize()
    {
        pauseButton.onClick.AddListener(Pause);
    }

    protected override void OnActivate()
    {
        foreach (CanvasGroup button in buttons)
        {
            button.alpha = PlayerData.ShowControls ? 1f : 0f;
        }
    }

    public void HideAllButtons()
    {
        foreach (CanvasGroup button in buttons)
        {
            button.alpha = 0f;
        }
    }

    public void SetButtonVisibility(string buttonName, bool visible)
    {
        foreach (CanvasGroup button in buttons)
        {
            if (button.name == buttonName)
            {
                button.alpha = visible ? 1f : 0f;
            }
        }
    }

    private void Pause()
    {
        if (OnPauseTapped != null)
        {
            OnPauseTapped();
        }
    }
}
