/*
 * Displays one leaderboard row, or the header row, with place, player name and score, and animates
 * the row in on request. Player rows start fully transparent through the CanvasGroup. They stay
 * hidden until Reveal fades them in while sliding the name label back to the X position recorded
 * in Awake.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerScoreInfoUI : MonoBehaviour 
{
    [SerializeField]
    private Text placeLabel;

    [SerializeField]
    private Text playerLabel;

    [SerializeField]
    private Text scoreLabel;

    [SerializeField]
    private CanvasGroup revealObject;

    private float originalXplayerLabel;

    private void Awake()
    {
        originalXplayerLabel = playerLabel.rectTransform.anchoredPosition.x;
    }

    public void SetHeader(string nameHeader, string scoreHeader)
    {
        placeLabel.text = string.Empty;
        playerLabel.text = nameHeader;
        playerLabel.color = Color.white;
        scoreLabel.text = scoreHeader;
    }

    public void SetPlayerRow(string place, string playerName, string score)
    {
        // The place gets a trailing dot, so "3" shows as "3.".
        placeLabel.text = string.Format("{0}.", place);
        playerLabel.text = playerName;
        revealObject.alpha = 0f;
        scoreLabel.text = score;
		
        playerLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Revealing the score row and swooshing it in.
    /// </summary>
    /// <param name="instant"></param>
    public void Reveal(bool instant = false)
    {
        // Killing tweens first keeps a repeated Reveal, such as the instant one after an animated
        // one, from fighting an unfinished tween.
        playerLabel.rectTransform.DOKill();
        revealObject.DOKill();
		
        if (instant)
        {
            revealObject.alpha = 1f;
            playerLabel.rectTransform.anchoredPosition = new Vector2(originalXplayerLabel, 0f);
        }
        else
        {
            // With an original X of 20, the label starts at 120 and bounces back to 20 over 0.75 s
            // while alpha rises from 0 to 1.
            playerLabel.rectTransform.anchoredPosition = new Vector2(originalXplayerLabel + 100f, playerLabel.rectTransform.anchoredPosition.y);
            playerLabel.rectTransform.DOAnchorPosX(originalXplayerLabel, 0.75f).SetEase(Ease.OutBounce);
            revealObject.DOFade(1f, 0.75f).SetEase(Ease.OutBounce);
        }
		
        playerLabel.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        playerLabel.rectTransform.DOKill();
        revealObject.DOKill();
    }
}
