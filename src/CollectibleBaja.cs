using System;
using UnityEngine;

/// <summary>
/// The Baja checkpoint: one instance is moved around the level. It counts a hit only after it has
/// been placed with MoveTo, and only the first car to touch it at each place.
/// </summary>
public class CollectibleBaja : MonoBehaviour
{
	private Action<int> onPlayerHit;
	private bool hittable;

	public void Setup(Action<int> onPlayerHit)
	{
		this.onPlayerHit = onPlayerHit;
		hittable = false;
	}

	public void MoveTo(Vector3 position)
	{
		transform.position = position;
		hittable = true;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!hittable)
		{
			return;
		}
		VehicleParent vehicle = other.GetComponentInParent<VehicleParent>();
		if (vehicle == null)
		{
			return;
		}
		hittable = false;
		if (onPlayerHit != null)
		{
			onPlayerHit(vehicle.PlayerID);
		}
	}
}
