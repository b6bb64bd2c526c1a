/*
 * Represents one level choice on the stats screen. Initialize stores the leaderboard mapping and
 * sets the label from its localisation key. The toggle, once registered with a group, raises the
 * callback when it is switched on.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsLevelUI : MonoBehaviour
{
	public StatsState.LevelLeaderboardLocalisationMap Leaderboard{ get; private set; }
	
	[SerializeField]
	public Toggle Toggle;
	
	[SerializeField]
	private Text label;
	
	#region Methods
	
	public void SetToggleCallback(System.Action callback)
	{
		// Only a switch to on raises the callback, so a toggle turned off by another toggle in the
		// group stays silent. Each call adds another listener.
		Toggle.onValueChanged.AddListener(isOn =>
		{
			if(isOn && callback != null)
			{
				callback();
			}
		});
	}
	
	public void RegisterToggle(ToggleGroup levelSelectionToggleGroup)
	{
		levelSelectionToggleGroup.RegisterToggle(Toggle);
	}
	
	public void Initialize(StatsState.LevelLeaderboardLocalisationMap leaderboard)
	{
		Leaderboard = leaderboard;
		
		string labelText = Localization.Instance.LocalizationModel.GetText(leaderboard.localisationKey);
		
		SetLabel(labelText);
	}
	
	private void SetLabel(string text)
	{
		label.text = text;
	}
	
	#endregion
}
