using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's running combo: the seconds left before it is banked, as a fill that empties and a
/// count that pulses on each second.
/// </summary>
public class MultiplayerComboTimerWidget : MonoBehaviour
{
    [SerializeField]
    private Image fill;
    [SerializeField]
    private Text secondsLabel;

    private int comboSeconds;
    private int shownSeconds = -1;

    /// <summary>
    /// The first value of a combo is its full length.
    /// </summary>
    public void SetCombo(int secondsRemaining)
    {
        if (secondsRemaining == shownSeconds)
        {
            return;
        }
        if (secondsRemaining > comboSeconds)
        {
            comboSeconds = secondsRemaining;
        }
        shownSeconds = secondsRemaining;
        fill.fillAmount = comboSeconds > 0 ? (float)secondsRemaining / comboSeconds : 0f;
        secondsLabel.text = secondsRemaining.ToString();
        secondsLabel.transform.DOKill(true);
        secondsLabel.transform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 10, 1);
    }

    public void ResetFill()
    {
        comboSeconds = 0;
        shownSeconds = -1;
        fill.fillAmount = 0f;
    }

    public void ResetVisuals()
    {
        secondsLabel.transform.DOKill(true);
        secondsLabel.text = string.Empty;
    }

    private void OnDestroy()
    {
        secondsLabel.transform.DOKill(true);
    }
}
