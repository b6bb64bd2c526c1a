// Stand-in for the vehicle physics asset's FlipControl: turning the car in the air
using UnityEngine;

public class FlipControl : MonoBehaviour
{
    public float flipPower = 1f;

    [System.NonSerialized] public bool StopRotation;

    // Pitch, yaw and roll turn the body about its own x, y and z axes, flipPower / 8 rad/s² at full
    // input (the game's tuning, 40 to 60, is about one flip a second); StopRotation holds it still instead.
    public void ApplyRotation(Rigidbody rb, float pitch, float yaw, float roll)
    {
        if (StopRotation)
            rb.angularVelocity = Vector3.zero;
        else
            rb.AddRelativeTorque(new Vector3(pitch, yaw, roll) * flipPower * 0.125f, ForceMode.Acceleration);
    }
}
