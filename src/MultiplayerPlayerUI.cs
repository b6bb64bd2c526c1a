using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Individual split screen user interface showing name, score, combo, boost and reset progress of one player.
/// </summary>
public class MultiplayerPlayerUI : MonoBehaviour
{
	
	// Vehicle name
	[SerializeField]
	private Text nameLabel;

	// Score
	[SerializeField]
	private Text scoreLabel;

	// Adding score display
	[SerializeField]
	private Text addScoreLabel;

	// Time to reset car
	[SerializeField]
	private Image resetTimerImage;

	// Combo-Cooldown widget w/o. text
	[SerializeField]
	private MultiplayerComboTimerWidget comboWidget;

	// Boost display
	[SerializeField]
	private Image boostDisplay;

	// Reset UI
	[SerializeField]
	private ResetFadeWidget resetFadeWidget;

	// Reference to the vehicle's parent for easier access to debug/input variables
	private VehicleParent vehicleParent;
	
	public void Initialize(int playerIndex)
	{
		// Initializing class level variables
		vehicleParent = Singleton<Car>.Instance.GetVehicleParent(playerIndex);				
		// The vehicle for playerIndex must exist before this runs; both the name and the reset
		// event come from it.
		nameLabel.text = MultiplayerInfo.WrapInPlayerColor(playerIndex, vehicleParent.CarName);			
		nameLabel.color = MultiplayerInfo.GetPlayerColor(playerIndex);
		// Unsubscribed in OnDestroy so a destroyed panel is not called on later resets.
		vehicleParent.VehicleDebug.CarResetEvent += OnCarResetted;
	}

	/// <summary>
	/// Show the reset UI when the vehicle is reset by a player
	/// </summary>
	private void OnCarResetted()
	{
		resetFadeWidget.Activate();
	}
				
	/// <summary>
	/// Updating boost and reset timer on every frame.
	/// </summary>
	private void Update()
	{
		// Runs every frame from the first frame on, so Initialize must be called right after
		// instantiation.
		UpdateBoost(vehicleParent.Boost);
		UpdateResetTimer(vehicleParent.CarInput.ResetCarTimer);
	}

	/// <summary>
	/// Short animation for adding score after wheelies.
	/// </summary>
	/// <param name="change"></param>
	public void SetScoreChange(string change)
	{
		addScoreLabel.text = change;
		// Alpha goes back to 1 before the fade so every change is visible even if an earlier fade
		// was mid-way.
		Color color = addScoreLabel.color;
		color.a = 1f;
		addScoreLabel.color = color;
		addScoreLabel.DOFade(0f, 3f);
	}

	/// <summary>
	/// Setting score to own score UI with text.
	/// </summary>
	/// <param name="score"></param>
	public void SetScore(string score)
	{
		scoreLabel.text = score;
	}

	public void SetCombo(int secondsRemaining)
	{
		if (secondsRemaining >= 0)
		{
			comboWidget.SetCombo(secondsRemaining);
		}
		else
		{
			comboWidget.ResetFill();
			comboWidget.ResetVisuals();
		}
	}

	public void UpdateBoost(float amount)
	{
		boostDisplay.fillAmount = amount;
	}

	/// <summary>
	/// The fill treats 2 seconds as full; for example time 1 gives fill 0.5, and 0 hides the image.
	/// </summary>
	public void UpdateResetTimer(float time)
	{
		resetTimerImage.gameObject.SetActive(time > 0f);
		resetTimerImage.fillAmount = time / 2f;
	}

	private void OnDestroy()
	{
		// Completing the fade before teardown keeps the tween from touching a destroyed label.
		addScoreLabel.DOKill(true);
		vehicleParent.VehicleDebug.CarResetEvent -= OnCarResetted;
	}
}
