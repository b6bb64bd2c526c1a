using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Progress towards the next car won by score: the bar fills from the points held before the run
/// by the run's score, then reports completion.
/// </summary>
public class NextTargetWidgetUI : MonoBehaviour
{
    [SerializeField]
    private Image progressFill;
    [SerializeField]
    private Text carLabel;
    [SerializeField]
    private Text pointsLabel;
    [SerializeField]
    private float tweenDuration = 1.5f;

    private Action onComplete;
    private CarData target;
    private float startPoints;

    /// <summary>
    /// Must run before the run's score is counted towards the car, so it sees the car and the
    /// points as they were. Hidden when every score car is won.
    /// </summary>
    public void Setup(Action onComplete, bool countLeftOverPoints)
    {
        this.onComplete = onComplete;
        target = Car.Instance.NextCarToWin();
        startPoints = countLeftOverPoints ? PlayerData.LeftOverPoints : 0f;
        gameObject.SetActive(target != null);
        if (target != null)
        {
            carLabel.text = target.Name;
            ShowPoints(startPoints);
            progressFill.DOKill();
            progressFill.fillAmount = startPoints / target.ScoreToWin;
        }
    }

    public void StartTween(float addedScore)
    {
        if (target == null)
        {
            Complete();
            return;
        }
        float endPoints = Mathf.Min(startPoints + addedScore, target.ScoreToWin);
        ShowPoints(endPoints);
        progressFill.DOKill();
        progressFill.DOFillAmount(endPoints / target.ScoreToWin, tweenDuration).OnComplete(Complete);
    }

    /// <summary>
    /// Ends the fill at once; completion is still reported.
    /// </summary>
    public void SkipTween()
    {
        progressFill.DOKill(true);
    }

    private void ShowPoints(float points)
    {
        pointsLabel.text = NumberFormat.ScoreToString(points) + " / " + NumberFormat.ScoreToString(target.ScoreToWin);
    }

    private void Complete()
    {
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
