using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This GuiState shows the multiplayer car selection before playing
/// </summary>
public class MultiplayerCarSelectionUI : GuiState
{				
	// Click options
	public Action ClickContinueEvent;
	public Action ClickBackEvent;

	// UI
	[SerializeField]
	private MultiplayerCarSelectionPlayerUI playerUITemplate;
				
	// Player HUD				
	[SerializeField]
	private GameObject twoPlayer;
				
	[SerializeField]
	private GameObject fourPlayer;

				
	// Continue button
	[SerializeField]
	private Button continueButton;

				
	[SerializeField]
	private Image continueImage;

				
	[SerializeField]
	private Text continueLabel;

	[SerializeField]
	private int normalFontSize;

	[SerializeField]
	private int countdownFontSize;

				
	private MultiplayerCarSelectionPlayerUI[] playerInterfaces;

	/// <summary>
	/// Creating UI for split screen players based on user input in MultiplayerMenuState
	/// beforehand.
	/// </summary>
	public void CreatePlayerUI(int amount)
	{
		// Array length sets how many slots are built; any amount other than 2 uses the four-player
		// layout, so 1 or 3 players still fill slots from the four-player container.
		playerInterfaces = new MultiplayerCarSelectionPlayerUI[amount];
					
		bool isTwoPlayer = (amount == 2);
		var playerContainer = isTwoPlayer ? twoPlayer : fourPlayer;
		twoPlayer.SetActive(isTwoPlayer);
		fourPlayer.SetActive(!isTwoPlayer);
						
		// Collected from the active container only, so ids must be unique within each layout
		// container.
		var players = new List<MultiplayerPlayerUIContainer>(playerContainer.GetComponentsInChildren<MultiplayerPlayerUIContainer>());
		// Make active or otherwise spawning in parent UI will not work
		playerUITemplate.gameObject.SetActive(true);
					
		// Create UI
		for (int i = 0; i < playerInterfaces.Length; i++)
		{
			bool matchesChild(MultiplayerPlayerUIContainer x)
			{
				return x.PlayerId == i;
			}
            
			// Find returns null when no container has this id, and the Instantiate below then
			// fails; every index below amount needs a matching PlayerId.
			MultiplayerPlayerUIContainer target = players.Find(matchesChild);
						
			playerInterfaces[i] = Instantiate<MultiplayerCarSelectionPlayerUI>(playerUITemplate, target.transform);
			playerInterfaces[i].SetStatus(false);
			// The label starts from the car already stored for this player index, not a default
			// car.
			playerInterfaces[i].SetCar(Singleton<Car>.Instance.CarName(Singleton<Car>.Instance.GetCarIndexForPlayer(i)));
			playerInterfaces[i].SetPlayerIndex(i);
		}
					
		// The template is hidden again so it never shows as an extra player panel.
		playerUITemplate.gameObject.SetActive(false);
	}
				
	/// <summary>
	/// Destroying UI for split screen players.
	/// </summary>
	public void DestroyPlayerUI()
	{
		// Assumes CreatePlayerUI ran first; the array is not cleared, so a second call before
		// recreating destroys already destroyed objects.
		for (int d = 0; d < playerInterfaces.Length; d++)
		{
			Destroy(playerInterfaces[d].gameObject);
		}
	}
				
	/// <summary>
	/// Showing continue button if all players have confirmed to play.
	/// </summary>
	/// <param name="enable"></param>
	public void SetContinueButton(bool enable)
	{
		// Early return keeps the shake and colour swap from repeating when the state has not
		// changed.
		if (continueButton.interactable == enable)
		{
			return;
		}
					
		continueButton.interactable = enable;
		// Completing the running shake first stops stacked tweens from leaving the scale off its
		// base.
		continueButton.transform.DOKill(true);
		continueButton.transform.DOShakeScale(0.1f, 0.1f, 10, 90f, true);
					
		// The enabled button shows countdown text, so it gets the countdown font size.
		continueLabel.fontSize = enable ? countdownFontSize : normalFontSize;
					
		// Multiplayer Setup button colors
		if (enable)
		{
			continueLabel.color = Color.black;
			continueImage.color = Color.white;
		}
		else
		{
			// Only the disabled path resets the text; the enabled path leaves the label for
			// SetContinueCountdown to fill.
			continueLabel.text = Singleton<Localization>.Instance.LocalizationModel.GetText("multiplayer-waiting-for-players");
			continueLabel.color = Color.white;
			continueImage.color = Color.black;
		}			
	}
	
	/// <summary>
	/// Sets countdown for multiplayer to start.
	/// </summary>
	/// <param name="text"></param>
	public void SetContinueCountdown(string text)
	{
		continueButton.transform.DOKill(true);
		continueButton.transform.DOShakeScale(0.1f, 0.1f, 10, 90f, true);
		continueLabel.text = text;
	}
				
	/// <summary>
	/// Index i must be within the amount passed to CreatePlayerUI.
	/// </summary>
	public void SetPlayerCarLocked(int i, bool locked)
	{
		playerInterfaces[i].SetCarLocked(locked);
	}

	public void SetPlayerStatus(int i, bool ready)
	{
		playerInterfaces[i].SetStatus(ready);
	}

	public void SetPlayerCar(int i, string name)
	{
		playerInterfaces[i].SetCar(name);
	}
				
				
	protected override void OnActivate()
	{
		continueLabel.text = Singleton<Localization>.Instance.LocalizationModel.GetText("multiplayer-waiting-for-players");
		// Focus is placed for gamepad navigation each time the screen opens.
		SelectElementForControllerInput(false);
	}
	
	protected override void OnCancelInput()
	{
		if (ClickBackEvent != null)
		{
			ClickBackEvent.Invoke();
		}
	}
}
