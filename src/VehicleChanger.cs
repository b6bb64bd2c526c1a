using UnityEngine;

/// <summary>
/// Debug: swaps the car for another one of the garage in the same place.
/// </summary>
public class VehicleChanger : MonoBehaviour
{
    private VehicleParent vp;

    private void Awake()
    {
        vp = GetComponent<VehicleParent>();
    }

    public void NextCarDebug()
    {
        Car car = Singleton<Car>.Instance;
        car.ChangeCar(vp, (car.GetCarIndexForPlayer(vp.PlayerID) + 1) % car.CarCount);
    }

    public void RandomCarDebug()
    {
        Car car = Singleton<Car>.Instance;
        car.ChangeCar(vp, Random.Range(0, car.CarCount));
    }
}
