using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// End-of-run screen: a random header, the run's score and, when an ad follows, a tap-to-continue
/// label.
/// </summary>
public class GameoverUI : GuiState
{
    public Action OnContinueTapped;

    [SerializeField]
    private Text headerLabel;
    [SerializeField]
    private string[] headerKeys = { "gameover-header-0", "gameover-header-1", "gameover-header-2" };
    [SerializeField]
    private Text scoreLabel;
    [SerializeField]
    private GameObject continueLabel;
    [SerializeField]
    private Button continueButton;

    protected override void OnInitialize()
    {
        continueButton.onClick.AddListener(Continue);
    }

    public void SetScore(string score)
    {
        scoreLabel.text = score;
    }

    public void RandomizeLabelText()
    {
        headerLabel.text = Localization.Instance.LocalizationModel.GetText(headerKeys[UnityEngine.Random.Range(0, headerKeys.Length)]);
    }

    /// <summary>
    /// Taps count only while the label shows.
    /// </summary>
    public void SetContinueLabelActive(bool active)
    {
        continueLabel.SetActive(active);
        continueButton.interactable = active;
    }

    protected override void OnSubmitInput()
    {
        Continue();
    }

    private void Continue()
    {
        if (continueLabel.activeSelf && OnContinueTapped != null)
        {
            OnContinueTapped();
        }
    }
}
