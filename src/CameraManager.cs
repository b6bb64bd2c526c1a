using UnityEngine;

/// <summary>
/// Switches the game cameras of all cars in play together.
/// </summary>
public class CameraManager : MonoBehaviour
{
	/// <summary>
	/// Combo texts and shakes on or off.
	/// </summary>
	public void SetGameCameraEffectsEnabled(bool enabled)
	{
		Car car = Singleton<Car>.Instance;
		for (int i = 0; i < car.ActiveCarCount; i++)
		{
			car.GetVehicleParent(i).CameraController.SetCameraEffects(enabled);
		}
	}

	/// <summary>
	/// The slow circling look at the car shown after a run.
	/// </summary>
	public void SetGameCameraStaticLookAt(bool enabled)
	{
		Car car = Singleton<Car>.Instance;
		for (int i = 0; i < car.ActiveCarCount; i++)
		{
			car.GetVehicleParent(i).CameraController.EnableStaticLookAt(enabled);
		}
	}
}
