using Rewired;
using UnityEngine;

/// <summary>
/// Rumble for the players' controllers (phones buzz instead), when the player has vibration on.
/// </summary>
public class VibrationManager : Singleton<VibrationManager>
{
	/// <summary>
	/// Runs the left and right motors at the given levels (0 to 1) for duration seconds.
	/// </summary>
	public void SetVibration(float leftMotor, float rightMotor, float duration)
	{
		if (!PlayerData.VibrationEnabled)
		{
			return;
		}
		if (PlatformDependent.iOS || PlatformDependent.Android)
		{
			Handheld.Vibrate();
			return;
		}
		foreach (Player player in ReInput.players.Players)
		{
			player.SetVibration(0, leftMotor, duration);
			player.SetVibration(1, rightMotor, duration);
		}
	}

	public void SetVibrationEnabled(bool enabled)
	{
		PlayerData.VibrationEnabled = enabled;
		if (!enabled)
		{
			foreach (Player player in ReInput.players.Players)
			{
				player.StopVibration();
			}
		}
	}
}
