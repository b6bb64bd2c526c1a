using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal prompt with a confirm and an optional cancel button. It is shown while an ad holds time
/// at zero, so nothing in it waits on scaled time.
/// </summary>
public class ConfirmWidgetUI : GuiState
{
    [SerializeField]
    private Text messageLabel;
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private GameObject positiveIcon;
    [SerializeField]
    private GameObject negativeIcon;

    private Action onConfirm;
    private Action onCancel;

    protected override void OnInitialize()
    {
        confirmButton.onClick.AddListener(Confirm);
        cancelButton.onClick.AddListener(Cancel);
    }

    /// <summary>
    /// Without onCancel only the confirm button shows, and dismissing the prompt confirms it.
    /// </summary>
    public void Show(string key, bool positive, Action onConfirm, Action onCancel = null, TextAnchor anchor = TextAnchor.MiddleCenter, bool localize = true)
    {
        this.onConfirm = onConfirm;
        this.onCancel = onCancel;
        messageLabel.text = localize ? Localization.Instance.LocalizationModel.GetText(key) : key;
        messageLabel.alignment = anchor;
        positiveIcon.SetActive(positive);
        negativeIcon.SetActive(!positive);
        cancelButton.gameObject.SetActive(onCancel != null);
        selectOnControllerInput = confirmButton.gameObject;
        SetActive(true);
    }

    protected override void OnSubmitInput()
    {
        Confirm();
    }

    protected override void OnCancelInput()
    {
        Cancel();
    }

    private void Confirm()
    {
        Close(onConfirm);
    }

    private void Cancel()
    {
        Close(onCancel ?? onConfirm);
    }

    /// <summary>
    /// Hidden before the callback runs, so the callback may show the next prompt.
    /// </summary>
    private void Close(Action callback)
    {
        Audio.PlayButtonSound();
        onConfirm = null;
        onCancel = null;
        SetActive(false);
        if (callback != null)
        {
            callback();
        }
    }
}
