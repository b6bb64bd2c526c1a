using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This GuiState shows scores and timer while playing local multiplayer games.
/// </summary>
public class MultiplayerDriveUI : GuiState
{
	
	// Time remaining display
	[SerializeField]
	private Text timeRemainingLabel;

	// UI
	[SerializeField]
	private MultiplayerPlayerUI playerUITemplate;
			
	// Player HUD
	[SerializeField]
	private GameObject twoPlayer;
				
	[SerializeField]
	private GameObject fourPlayer;
				
	private MultiplayerPlayerUI[] playerInterfaces;

	/// <summary>
	/// Creating UI for split screen players based on user input in MultiplayerMenuState
	/// beforehand.
	/// </summary>
	public void CreatePlayerUI(int amount)
	{
		playerInterfaces = new MultiplayerPlayerUI[amount];
					
		// Same layout rule as car selection: only exactly 2 players use the two-player container.
		bool isTwoPlayer = (amount == 2);
		var playerContainer = isTwoPlayer ? twoPlayer : fourPlayer;
		twoPlayer.SetActive(isTwoPlayer);
		fourPlayer.SetActive(!isTwoPlayer);
						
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
						
			// Needs a container with PlayerId equal to i in the chosen layout, or Instantiate gets
			// a null parent.
			var target = players.Find(matchesChild);
						
			playerInterfaces[i] = Instantiate<MultiplayerPlayerUI>(playerUITemplate, target.transform);
			// Index i is both the container id and the vehicle index read by the panel.
			playerInterfaces[i].Initialize(i);
		}
					
		playerUITemplate.gameObject.SetActive(false);
	}
				
	/// <summary>
	/// Destroying UI for split screen players.
	/// </summary>
	public void DestroyPlayerUI()
	{
		for (int d = 0; d < playerInterfaces.Length; d++)
		{
			Destroy(playerInterfaces[d].gameObject);
		}
	}
	
	/// <summary>
	/// Hides or shows whole timer /multiplayer action countdown for multiplayer race.
	/// </summary>
	/// <param name="visible"></param>
	public void SetTimeLabelVisible(bool visible)
	{
		// Toggles the label's parent so the whole timer panel hides, not just the text.
		timeRemainingLabel.transform.parent.gameObject.SetActive(visible);
	}
	
	/// <summary>
	/// A negative value clears the combo widget instead of showing a time.
	/// </summary>
	public void UpdatePlayerComboCooldown(int player, int secondsRemaining)
	{
		playerInterfaces[player].SetCombo(secondsRemaining);
	}
	
	public void UpdateInfo(MultiplayerData data)
	{
		if (data.ScoreChanged)
		{
			// The flag is cleared here, so each score change shows its popup once even though
			// UpdateInfo may run every frame.
			data.ScoreChanged = false;
			playerInterfaces[data.PlayerID].SetScoreChange(data.ScoreChange);
		}
		
		// The total score is written on every call, changed or not.
		playerInterfaces[data.PlayerID].SetScore(data.GameModeScore);
	}

	public void UpdateTimeRemainingText(string remainingTime)
	{
		timeRemainingLabel.text = remainingTime;
	}
}
