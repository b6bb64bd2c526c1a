using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The driving HUD: time, the first car's score, its running stunts with the multiplier and message
/// and, in free roam, the clocks collected. Free roam has no time limit, so there the time shown is
/// the time driven.
/// </summary>
public class HudUI : GuiState
{
    [SerializeField]
    private Text timerLabel;
    [SerializeField]
    private Text scoreLabel;
    [SerializeField]
    private Text clocksLabel;
    [SerializeField]
    private Text stuntLabel;

    private Timer timer;
    // Set by SetTotalClocks for the next session only; -1 means a session without clocks.
    private int pendingClocks = -1;
    private int totalClocks = -1;
    private int collectedClocks;

    public void SetTimerReference(Timer timer)
    {
        this.timer = timer;
    }

    public void SetTotalClocks(int total)
    {
        pendingClocks = total;
    }

    public void StartGameSession()
    {
        totalClocks = pendingClocks;
        pendingClocks = -1;
        collectedClocks = 0;
        clocksLabel.gameObject.SetActive(totalClocks >= 0);
        ShowClocks();
    }

    protected override void OnInitialize()
    {
        Collectible.OnCollected += OnCollected;
    }

    private void OnDestroy()
    {
        Collectible.OnCollected -= OnCollected;
    }

    protected override void OnUpdate()
    {
        int seconds = totalClocks >= 0 ? Mathf.FloorToInt(timer.TimeElapsed) : Mathf.CeilToInt(timer.TimeLeft);
        timerLabel.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
        StuntDetect stunts = Car.Instance.GetVehicleParent(0).StuntDetect;
        scoreLabel.text = NumberFormat.ScoreToString(stunts.TotalScore);
        stuntLabel.text = (stunts.StuntString + (stunts.Multiplier > 0 ? " x" + stunts.Multiplier : "") + " " + stunts.Message).Trim();
    }

    private void OnCollected(Collectible collectible)
    {
        if (collectible.Subject == Collectible.Type.Clock)
        {
            collectedClocks++;
            ShowClocks();
        }
    }

    private void ShowClocks()
    {
        clocksLabel.text = collectedClocks + "/" + totalClocks;
    }
}
