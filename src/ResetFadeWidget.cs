using DG.Tweening;
using UnityEngine;

/// <summary>
/// Flashes over a player's view when the car is reset, then fades out.
/// </summary>
public class ResetFadeWidget : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup canvasGroup;
    [SerializeField]
    private float fadeDuration = 0.5f;

    public void Activate()
    {
        canvasGroup.DOKill();
        canvasGroup.alpha = 1f;
        canvasGroup.DOFade(0f, fadeDuration);
    }

    private void OnDestroy()
    {
        canvasGroup.DOKill();
    }
}
