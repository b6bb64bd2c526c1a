using System;
using UnityEngine;

/// <summary>
/// Reports the car touching an obstacle (a trigger tagged obstacleTag) with the car's player id.
/// </summary>
public class CarCollisionHandler : MonoBehaviour
{
    public event Action<int> OnObstacleHit;

    [SerializeField]
    private string obstacleTag = "Obstacle";

    private VehicleParent vp;

    private void Awake()
    {
        vp = GetComponent<VehicleParent>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(obstacleTag) && OnObstacleHit != null)
        {
            OnObstacleHit(vp.PlayerID);
        }
    }
}
