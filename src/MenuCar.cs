using UnityEngine;

/// <summary>
/// The car shown in the menus, on the vehicle itself; spawned by Car.SpawnMenuCar.
/// </summary>
public class MenuCar : MonoBehaviour
{
    public enum SpawnPosition
    {
        Standing
    }

    public VehicleParent VehicleParent { get; private set; }

    private void Awake()
    {
        VehicleParent = GetComponent<VehicleParent>();
    }
}
