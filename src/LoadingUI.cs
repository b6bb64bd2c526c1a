using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading screen with dots that count up to three and start over; the skip button ends it early.
/// </summary>
public class LoadingUI : GuiState
{
    public Action OnSkipLoading;

    private const int MaxDots = 3;
    private static int dots;
    private static float dotTime;

    [SerializeField]
    private Text loadingLabel;
    [SerializeField]
    private Button skipButton;
    [SerializeField]
    private float dotInterval = 0.3f;

    /// <summary>
    /// The next loading screen starts without dots.
    /// </summary>
    public static void ResetLoadingDots()
    {
        dots = 0;
        dotTime = 0f;
    }

    protected override void OnInitialize()
    {
        skipButton.onClick.AddListener(Skip);
    }

    protected override void OnActivate()
    {
        ShowDots();
    }

    protected override void OnUpdate()
    {
        dotTime += Time.unscaledDeltaTime;
        if (dotTime >= dotInterval)
        {
            dotTime -= dotInterval;
            dots = (dots + 1) % (MaxDots + 1);
            ShowDots();
        }
    }

    protected override void OnSubmitInput()
    {
        Skip();
    }

    private void ShowDots()
    {
        loadingLabel.text = Localization.Instance.LocalizationModel.GetText("loading") + new string('.', dots);
    }

    private void Skip()
    {
        if (OnSkipLoading != null)
        {
            OnSkipLoading();
        }
    }
}
