using System;
using UnityEngine;

/// <summary>
/// Puts a stuck car back on its wheels where it is: lifted, upright, facing its heading, at rest.
/// The running combo is lost.
/// </summary>
public class VehicleDebug : MonoBehaviour
{
    public event Action CarResetEvent;

    [SerializeField]
    private float resetHeight = 1f;

    private VehicleParent vp;

    private void Awake()
    {
        vp = GetComponent<VehicleParent>();
    }

    public void ResetCar()
    {
        Vector3 up = GlobalControl.worldUpDir;
        Vector3 heading = Vector3.ProjectOnPlane(vp.tr.forward, up);
        if (heading.sqrMagnitude < 0.01f)
        {
            heading = Vector3.ProjectOnPlane(vp.tr.up, up);
        }
        vp.tr.position += up * resetHeight;
        vp.tr.rotation = Quaternion.LookRotation(heading, up);
        vp.rb.velocity = Vector3.zero;
        vp.rb.angularVelocity = Vector3.zero;
        vp.StuntDetect.Crash();
        vp.SetCrashing(false, false);
        if (CarResetEvent != null)
        {
            CarResetEvent();
        }
    }
}
