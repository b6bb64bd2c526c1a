/*
 * Shows a notification panel that slides in from the right edge after a one-second delay. It moves
 * to the centre when its button is tapped or Open is called, and slides out to the left when
 * closed. Setup must run first: it wires both buttons, stores the highlight images with their
 * colours, and activates the object. Opening shows an optional blocker object and, once the slide
 * finishes, loops the highlights toward red. Closing restores the stored colours, hides the
 * blocker and calls OnClosed after the slide.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuMessageUI : MonoBehaviour
{
	public string ID { get; private set; }

	public Action OnClosed;

	[SerializeField] private RectTransform container = null;
	
	[SerializeField] private Button openButton;
	[SerializeField] private Text openButtonText;
	[SerializeField] private Button closeButton;
	[SerializeField] private Text titleText;
	[SerializeField] private Text bodyText;
	[SerializeField] private CanvasGroup openButtonCanvasGroup;

	private Image[] highlights = null;
	/// <summary>
	/// Filled in Setup only when highlights is non-empty, and index-matched with highlights so
	/// SetHighlights(false) can put each image's colour back.
	/// </summary>
	private Color[] originalHighlightColors = null;
	private float inOutDuration = 0.2f;
	private GameObject interactionBlocker = null;
	
	public void Open()
	{
		OnOpenTapped();
	}

	public void Setup(string id, string title, string body,
	                  Image[] highlights, GameObject interactionBlocker = null)
	{
		ID = id;
		titleText.text = title;
		bodyText.text = body;
		openButton.onClick.AddListener(OnOpenTapped);
		closeButton.onClick.AddListener(OnCloseTapped);
		this.highlights = highlights;
		
		if (this.highlights != null && this.highlights.Length > 0) {
			originalHighlightColors = new Color[highlights.Length];
			for (int i = 0; i < highlights.Length; i++) {
				originalHighlightColors[i] = highlights[i].color;
			}
		}
		
		this.interactionBlocker = interactionBlocker;
		
		gameObject.SetActive(true);
		// Brings the canvas layout up to date before container.sizeDelta is read below.
		Canvas.ForceUpdateCanvases();
		
		openButtonText.DOColor(Color.red, 0.2f).SetLoops(-1);
		
		// Start Animation
		float fuzz = 75f;	// Just to make sure its off screen before easing in
		// Half the scaled screen width plus half the panel width, plus fuzz: with a 1920 screen
		// and a 400 panel this starts at 960 + 200 + 75 = 1235 and eases to 1160.
		float anchoredXPosition = UI.ScaledScreen.x * 0.5f + container.sizeDelta.x * 0.5f + fuzz;
		container.anchoredPosition = new Vector2(anchoredXPosition, 0);
		container.DOAnchorPosX(anchoredXPosition - fuzz, 0.1f).SetEase(Ease.OutQuad).SetDelay(1f).OnComplete(() => {
			Singleton<Audio>.Instance.PlayFMOD("UI/NewNotification");
		});
	}

	private void OnOpenTapped()
	{
		// While the blocker is already active the tap does nothing, so the open sequence cannot
		// start a second time.
		if (interactionBlocker != null && interactionBlocker.activeSelf) {
			return;
		}
		
		Audio.PlayButtonSound();
		openButton.interactable = false;
		openButtonCanvasGroup.DOFade(0, inOutDuration);
		if (interactionBlocker != null) {
			interactionBlocker.SetActive(true);
		}
		// An open before the slide-in has run stops it, or it would push the panel back out.
		container.DOKill();
		container.DOAnchorPosX(0, inOutDuration).SetEase(Ease.OutQuad).OnComplete(MessageOpenCompleted);
	}
	
	private void MessageOpenCompleted()
	{	
		// Stops the endless colour loop that Setup started on the open button text.
		openButtonText.DOKill();
		SetHighlights(true);

		if (DetectInput.ShowSelected) {
			EventSystem.current.SetSelectedGameObject(closeButton.gameObject);
		}
	}
	
	private void OnCloseTapped()
	{
		Audio.PlayButtonSound();
		closeButton.interactable = false;
		SetHighlights(false);

		EventSystem.current.SetSelectedGameObject(null);
		
		if (interactionBlocker != null) {
			interactionBlocker.SetActive(false);
		}

		// Mirrors the Setup start position without the fuzz, so the panel ends past the left edge.
		float anchoredXPosition = -(UI.ScaledScreen.x * 0.5f + container.sizeDelta.x * 0.5f);
		container.DOAnchorPosX(anchoredXPosition, inOutDuration).SetEase(Ease.OutQuad).OnComplete(() => {
			OnClosed();
		});
	}

	private void SetHighlights(bool highlight)
	{
		if (this.highlights == null || this.highlights.Length == 0) {
			return;
		}
		
		for (int i = 0; i < this.highlights.Length; i++) {
			if (highlight) {
				// A loop count of -1 repeats the tween until the DOKill in the else branch.
				this.highlights[i].DOColor(Color.red, 0.2f).SetLoops(-1);
			}
			else {
				// The tween is killed before the colour is restored, or the running tween would
				// overwrite it.
				this.highlights[i].DOKill();
				this.highlights[i].color = originalHighlightColors[i];
			}
		}
	}
}
