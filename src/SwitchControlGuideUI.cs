using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The controls guide opened from the pause menu and the multiplayer setup; it closes itself.
/// </summary>
public class SwitchControlGuideUI : GuiState
{
    public Action OnClose;

    [SerializeField]
    private Button closeButton;

    protected override void OnInitialize()
    {
        closeButton.onClick.AddListener(Close);
    }

    protected override void OnSubmitInput()
    {
        Close();
    }

    protected override void OnCancelInput()
    {
        Close();
    }

    private void Close()
    {
        Audio.PlayButtonSound();
        SetActive(false);
        if (OnClose != null)
        {
            OnClose();
        }
    }
}
