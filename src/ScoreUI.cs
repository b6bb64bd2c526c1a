using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// After the debrief: the run's score and the level's best, then retry, exit or spin.
/// </summary>
public class ScoreUI : GuiState
{
    public Action OnRetryClicked;
    public Action OnExitClicked;
    public Action OnSpinClicked;

    [SerializeField]
    private Button retryButton;
    [SerializeField]
    private Button exitButton;
    [SerializeField]
    private Button spinButton;
    [SerializeField]
    private Text scoreLabel;
    [SerializeField]
    private Text highscoreLabel;

    protected override void OnInitialize()
    {
        retryButton.onClick.AddListener(() => Raise(OnRetryClicked));
        exitButton.onClick.AddListener(() => Raise(OnExitClicked));
        spinButton.onClick.AddListener(() => Raise(OnSpinClicked));
    }

    /// <summary>
    /// The best is saved only when the screen closes, so the run's score counts towards it here.
    /// </summary>
    protected override void OnActivate()
    {
        var data = Score.Instance.GetLevelLeaderboardData(PlayerData.SelectedLevel);
        scoreLabel.text = NumberFormat.ScoreToString(data.SessionScore);
        highscoreLabel.text = NumberFormat.ScoreToString(Mathf.Max(data.Score, data.SessionScore));
    }

    protected override void OnCancelInput()
    {
        Raise(OnExitClicked);
    }

    private void Raise(Action clicked)
    {
        Audio.PlayButtonSound();
        if (clicked != null)
        {
            clicked();
        }
    }
}
