/*
 * A trigger that, on the first entry by a Vehicles-layer collider with a VehicleParent above it,
 * awards the "valk" car and plays a sound, unless that car is already available.
 */
using UnityEngine;

public class UnlockFalcon : MonoBehaviour {

    private bool isHit;

    private void OnTriggerEnter(Collider other) {
        if(other.gameObject.layer != LayerMask.NameToLayer("Vehicles")) {
            return;
        }

        VehicleParent vehicleParent = other.GetComponentInParent<VehicleParent>();

        if(vehicleParent == null) {
            return;
        }

        // isHit is set even when the car is already owned, so every later contact is ignored.
        if(isHit) {
            return;
        }

        isHit = true;
        UnlockFalconCar();
    }

    private void UnlockFalconCar() {
        if(!Car.Instance.IsCarAvailable("valk")) {
            Car.Instance.WinCarById("valk");
            Audio.Instance.PlayFMOD("World/WinCarDuringGame");
        }
    }
}
