/*
 * Runs the spin-and-win screen on two flags. hasStartedSpinner is cleared on each activation and
 * set when a spin starts. currentlySpinning is true only between SetSpinStarted and
 * SetSpinFinished, which only outside callers invoke. Before a spin, the button, a swipe or submit
 * raise OnStartSpinTap with a direction value. Once a result is showing, a mouse press, submit or
 * cancel raise OnExitSpinTap. Swipe, coin and platform events are subscribed on activate and
 * removed on deactivate.
 */
using System;
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;

public class SpinUI : GuiState
{
	public System.Action OnExitSpinTap;
	
	public System.Action<float> OnStartSpinTap;
	
	[SerializeField]
	private RawImage rawImage;
	
	[SerializeField]
	private CanvasGroup requireButtonIcon;
	
	[SerializeField]
	private Text coinAmount;
	
	[SerializeField]
	private Text spinButtonText;
	
	[SerializeField]
	private Button spinButton;
	
	[SerializeField]
	private Text tickerText;
	
	[SerializeField]
	private CanvasGroup spinPriceCanvasGroup;
	
	[SerializeField]
	private Text spinPrice;

	
	/// <summary>
	/// This flag stays true from SetSpinStarted until the next OnActivate, so each activation
	/// allows only one spin.
	/// </summary>
	private bool hasStartedSpinner;
	/// <summary>
	/// While this flag is true, cancel input is ignored and the spin button, swipe and submit do
	/// nothing.
	/// </summary>
	private bool currentlySpinning;
	
	protected override void OnInitialize()
	{
		spinButton.onClick.AddListener(OnSpinButton);

		tickerText.text = string.Empty;
		requireButtonIcon.alpha = 1;
	}

	public void UpdateSpinPrice(bool show, bool free = false)
	{
		spinPriceCanvasGroup.alpha = show ? 1 : 0;

		if(free)
		{
			spinPrice.text = Localization.Instance.LocalizationModel.GetText("spinandwin-free");
		}
		else
		{
			// When the spin is not free, the price is wrapped in red if the player cannot afford
			// it.
			spinPrice.text = Coins.HasEnough(Coins.SPIN_PRICE) ? NumberFormat.ScoreToString(Coins.SPIN_PRICE) : StringHelper.WrapInColor(NumberFormat.ScoreToString(Coins.SPIN_PRICE), "red");
		}
	}
	
	public void SetSpinnerCameraTexture(RenderTexture spinnerTexture)
	{
		rawImage.texture = spinnerTexture;
	}
	
	public void SetSpinStarted()
	{
		hasStartedSpinner = true;
		currentlySpinning = true;
				
		tickerText.text = Localization.Instance.LocalizationModel.GetText("spinandwin-spinspinspin");
		requireButtonIcon.alpha = 0;
		spinButtonText.text = string.Empty;
		// Hides the price while the wheel turns; the button caption is also cleared.
		UpdateSpinPrice(false, false);
	}
	
	public void SetSpinFinished(string won)
	{
		currentlySpinning = false;
		
		// A null or empty prize string is treated as a loss.
		if(string.IsNullOrEmpty(won))
		{
			tickerText.text = Localization.Instance.LocalizationModel.GetText("spinandwin-lose");
		}
		else
		{
			tickerText.text = won;
		}
		
		spinButtonText.text = Localization.Instance.LocalizationModel.GetText("spinandwin-continue");
		
	}
	
	public void FlashCoinAmount()
	{
		// DOKill(true) completes any running tween first, so the colour captured next is the
		// settled colour and not a mid-flash red.
		coinAmount.DOKill(true);
		Color c = coinAmount.color;
		coinAmount.color = Color.red;
		coinAmount.DOColor(c, 0.5f);
	}
	
	/// <summary>
	/// Redraws the button caption for the new platform, but leaves it empty during a spin, matching
	/// SetSpinStarted.
	/// </summary>
	private void Localization_OnPlatformChanged(Localization.Platform platform)
	{
		if(!hasStartedSpinner)
		{
			spinButtonText.text = Localization.Instance.LocalizationModel.GetText("spinandwin-spin");
		}
		else if(hasStartedSpinner && !currentlySpinning)
		{
			spinButtonText.text = Localization.Instance.LocalizationModel.GetText("spinandwin-continue");
		}
	}
	
	private void SpinSwipe(Gesture gesture)
	{
		if(hasStartedSpinner || currentlySpinning)
		{
			return;
		}
		
		Audio.PlayButtonSound();
		
		if(OnStartSpinTap != null)
		{
			// The horizontal component of the swipe is passed on as the spin direction.
			OnStartSpinTap(gesture.swipeVector.x);
		}
	}
	
	private void OnSpinButton()
	{
		if(hasStartedSpinner || currentlySpinning)
		{
			return;
		}
		
		Audio.PlayButtonSound();
		
		if(OnStartSpinTap != null)
		{
			// The button has no direction of its own, so it passes a random value from -1 to 1.
			OnStartSpinTap(UnityEngine.Random.Range(-1f, 1f));
		}
	}
		
	protected override void OnUpdate()
	{	
		// Any left mouse press exits once a result is showing. Unity also reports touches as mouse
		// button 0 by default.
		if(hasStartedSpinner && !currentlySpinning)
		{
			if(Input.GetMouseButtonDown(0))
			{
				Audio.PlayButtonSound();
				
				if(OnExitSpinTap != null)
				{
					OnExitSpinTap();
				}
			}
		}
	}

	/// <summary>
	/// Unlike the mouse exit, cancel also leaves before any spin has started; it is blocked only
	/// during a spin.
	/// </summary>
	protected override void OnCancelInput()
	{
		if(currentlySpinning)
		{
			return;
		}
		
		Audio.PlayButtonSound();
		
		if(OnExitSpinTap != null)
		{
			OnExitSpinTap();
		}
	}

	protected override void OnSubmitInput()
	{
		// Submit starts a spin before the first one and exits after the spin finishes; during a
		// spin it does nothing.
		if(!hasStartedSpinner)
		{
			OnSpinButton();
		}
		else if(!currentlySpinning)
		{
			Audio.PlayButtonSound();
			
			if(OnExitSpinTap != null)
			{
				OnExitSpinTap();
			}
		}
	}

	protected override void OnActivate()
	{		
		tickerText.text = Localization.Instance.LocalizationModel.GetText("spinandwin-subtitle");
		
		spinButtonText.text = Localization.Instance.LocalizationModel.GetText("spinandwin-spin");
				
		hasStartedSpinner = false;
		
		coinAmount.text = NumberFormat.ScoreToString(Coins.Amount);
		
		requireButtonIcon.alpha = 1;
		
		SubscribeEvents();
	}

	private void OnCoinsUpdated()
	{
		coinAmount.DOKill(true);
		// Waits 0.75 s, then counts the text up over 0.5 s with scrambled digits; DOKill(true)
		// completes an earlier count and a red flash first.
		coinAmount.DOText(NumberFormat.ScoreToString(Coins.Amount), 0.5f, false, ScrambleMode.Numerals).SetEase(Ease.InQuad).SetDelay(0.75f);	
	}
	
	protected override void OnDeactivate()
	{
		UnsubscribeEvents();
	}
	
	/// <summary>
	/// The swipe subscription uses the same platform check as UnsubscribeEvents, so adding and
	/// removing stay paired.
	/// </summary>
	private void SubscribeEvents()
	{
		if(PlatformDependent.AllowSwipeInput)
		{
			EasyTouch.On_SwipeEnd += SpinSwipe;
		}
		Coins.OnCoinsUpdated += OnCoinsUpdated;
		Localization.Instance.OnPlatformChanged += Localization_OnPlatformChanged;
	}
	
	private void UnsubscribeEvents()
	{
		if(PlatformDependent.AllowSwipeInput)
		{
			EasyTouch.On_SwipeEnd -= SpinSwipe;
		}
		Coins.OnCoinsUpdated -= OnCoinsUpdated;
		Localization.Instance.OnPlatformChanged -= Localization_OnPlatformChanged;
	}
}
