// Stand-in for the vehicle physics asset's wheel: ground contact by a ray down the suspension
using UnityEngine;

public class Wheel : MonoBehaviour
{
    public float radius = 0.4f;
    public float suspensionDistance = 0.3f;

    [System.NonSerialized] public bool grounded;
    [System.NonSerialized] public Vector3 contactPoint;
    [System.NonSerialized] public Vector3 contactNormal;

    // Casts from the wheel's centre along its down axis, radius plus suspension travel long.
    public bool UpdateContact()
    {
        RaycastHit hit;
        grounded = Physics.Raycast(transform.position, -transform.up, out hit, radius + suspensionDistance, GlobalControl.groundMaskStatic);
        contactPoint = grounded ? hit.point : Vector3.zero;
        contactNormal = grounded ? hit.normal : Vector3.zero;
        return grounded;
    }
}
