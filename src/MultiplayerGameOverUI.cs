/*
 * Builds a ranked score list from multiplayer results and reveals its rows one by one when the
 * state activates. It then starts the next-target progress widget and the car unlock checks from
 * the summed score. InstantiateLeaderboard should run before activation so RevealRoutine has rows
 * to animate. It also sets combinedScore, which OnDeactivate saves as the level's multiplayer
 * highscore before destroying the rows. While the reveal runs, a press on any of the three buttons
 * only sets skippedReveal, which makes the routine finish at once instead of raising the button's
 * event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show scores from recent multiplayer game, and show car unlock progress towards a newly unlocked car.
/// </summary>
public class MultiplayerGameOverUI : GuiState 
{
	[SerializeField]
	private MultiplayerScoreInfoUI scoreItemTemplate;
				
	private List<MultiplayerScoreInfoUI> leaderboardItems = new List<MultiplayerScoreInfoUI>();
			
	[SerializeField]
	private Button exitButton;

	[SerializeField]
	private Button setupButton;

	[SerializeField]
	private Button retryButton;
				
	private bool animating;
	private bool skippedReveal;

	public Action OnExitClicked;
	public Action OnSetupClicked;
	public Action OnRetryClicked;

	[SerializeField]
	private RectTransform newCarIcon;

				
	[SerializeField]
	private NextTargetWidgetUI nextTargetWidget;
				
	/// <summary>
	/// Sum of each row's ScoreToCombine; for example, rows of 1200 and 800 give 2000.
	/// </summary>
	private float combinedScore;

    /// <summary>
    /// Instantiating leaderboard while playing multiplayer in the game.
    /// </summary>
    /// <param name="rankData"></param>
    public void InstantiateLeaderboard(List<MultiplayerRankingData> rankData)
		{
			// Reset because the sum builds up with +=. The header labels are read from
			// rankData[0], so an empty list throws here.
			combinedScore = 0f;

			// Setting the first one to header
			scoreItemTemplate.gameObject.SetActive(true);
			var headerInfo = Instantiate(scoreItemTemplate, scoreItemTemplate.transform.parent);
			headerInfo.SetHeader(rankData[0].PlayerHeader, rankData[0].ScoreHeader);
			leaderboardItems.Add(headerInfo);
					
			// Setting the rest of the items
			for (int i = 0; i < rankData.Count; i++)
			{
				MultiplayerRankingData data = rankData[i];
				var item = Instantiate(scoreItemTemplate, scoreItemTemplate.transform.parent);
				combinedScore += data.ScoreToCombine;
				
				// The place shown is the 1-based position in rankData, so the list is expected to
				// arrive already ranked. The name joins the car name, wrapped in the player's
				// colour, with a localized per-player suffix.
				item.SetPlayerRow(
					(i+1).ToString(),
					MultiplayerInfo.WrapInPlayerColor(data.Player, Singleton<Car>.Instance.GetVehicleParent(data.Player).CarName) + Singleton<Localization>.Instance.LocalizationModel.GetText("multiplayer-gameover-player" + data.Player),
					data.DisplayScoreString);
							
				leaderboardItems.Add(item);
			}
					
			// Delete original item			
			scoreItemTemplate.gameObject.SetActive(false);
					
			PlayerData.ForceWrite();
			newCarIcon.gameObject.SetActive(false);
			nextTargetWidget.Setup(OnProgressTweenComplete, true);
			
			// Check unlocks
			Singleton<Car>.Instance.WinNextCarIfScoreIsHighEnough(combinedScore + PlayerData.LeftOverPoints);
			// Unlike the next-car check above, which also adds PlayerData.LeftOverPoints, this
			// check uses only this match's total.
			Singleton<Car>.Instance.CheckSingleRunScoreCars(combinedScore);
		}

		protected override void OnInitialize()
		{
			exitButton.onClick.AddListener(OnExitButtonClicked);
			retryButton.onClick.AddListener(OnRetryButtonClicked);
			setupButton.onClick.AddListener(OnSetupButtonClicked);
		}

		protected override void OnActivate()
		{
			StartCoroutine(RevealRoutine());
		}

		private void OnProgressTweenComplete()
		{
			if (Singleton<Car>.Instance.AnyUnlockable())
			{
				ShowNewCarIcon();
			}
		}

		private void ShowNewCarIcon()
		{
			// The guard keeps a second call from replaying the punch and the sound once the icon
			// is showing.
			if(newCarIcon.gameObject.activeSelf)
			{
				return;
			}
					
			newCarIcon.gameObject.SetActive(true);
			float newCarTweenDuration = 0.3f;
			newCarIcon.transform.DOKill();
			newCarIcon.transform.localScale = Vector3.one;
			newCarIcon.transform.DOPunchScale((Vector3.one * 0.3f), newCarTweenDuration, 10, 1).OnStart(delegate
			{
				Singleton<Audio>.Instance.PlayFMOD("UI/NewNotification", false);
			});
		}

		protected override void OnDeactivate()
		{
			// The score is stored before the rows are destroyed, and the list is cleared so the
			// next InstantiateLeaderboard starts empty.
			Singleton<Score>.Instance.SetMultiplayerHighscore(PlayerData.SelectedLevel, combinedScore);
			RemoveLeaderboard();
			StopAllCoroutines();
		}

		private IEnumerator RevealRoutine()
		{
			animating = true;
			skippedReveal = false;
					
			yield return new WaitForSeconds(0.1f);
					
			// Skipping last item (headers)
			for (int i = leaderboardItems.Count - 1; i > 0; i--)
			{
				// Rows reveal bottom-up, last place first, 0.5 s apart, and the loop stops before
				// the header at index 0; with four players that is indices 4 to 1 over 2 s. Once
				// skippedReveal is set, the remaining steps neither wait nor play a sound.
				if (skippedReveal == false)
				{					
					Singleton<Audio>.Instance.PlayCoinSound();
					leaderboardItems[i].Reveal();
					yield return new WaitForSeconds(0.5f);
				}
			}

			// Snaps every row to its final state, covering rows skipped above and any tween still
			// running.
			for (int i = leaderboardItems.Count - 1; i > 0; i--)
			{
				leaderboardItems[i].Reveal(true);
			}
					
			nextTargetWidget.StartTween(combinedScore);
						
			if (skippedReveal)
			{
				nextTargetWidget.SkipTween();
			}
					
			yield return new WaitForSeconds(0.1f);
			// animating stays true until 0.1 s after the progress tween starts, so until then a
			// button press only skips.
			animating = false;
		}

		private void OnExitButtonClicked()
		{
			Audio.PlayButtonSound();
			if (animating)
			{
				skippedReveal = true;
				return;
			}
			
			if (OnExitClicked != null)
				OnExitClicked();
		}

		private void OnRetryButtonClicked()
		{
			Audio.PlayButtonSound();
			if (animating)
			{
				skippedReveal = true;
				return;
			}
			
			if (OnRetryClicked != null)
				OnRetryClicked();
		}
    
		private void OnSetupButtonClicked()
		{
			Audio.PlayButtonSound();
			if (animating)
			{
				skippedReveal = true;
				return;
			}
					
			if (OnSetupClicked != null)
				OnSetupClicked.Invoke();
		}
				
		private void RemoveLeaderboard()
		{
			foreach(var item in leaderboardItems)
			{	
				Destroy(item.gameObject);
			}
			
			leaderboardItems.Clear();
		}
}
