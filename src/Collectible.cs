using System;
using UnityEngine;

/// <summary>
/// A pickup placed in the level. A car driving into it collects it: it is hidden and reported
/// through OnCollected until the level puts it back with ResetCollectible.
/// </summary>
public class Collectible : MonoBehaviour
{
	public enum Type
	{
		Clock
	}

	public static event Action<Collectible> OnCollected;

	[SerializeField]
	private Type subject;

	public Type Subject
	{
		get { return subject; }
	}

	public bool Collected { get; private set; }

	public void ResetCollectible()
	{
		Collected = false;
		gameObject.SetActive(true);
	}

	private void OnTriggerEnter(Collider other)
	{
		if (Collected || other.GetComponentInParent<VehicleParent>() == null)
		{
			return;
		}
		Collected = true;
		gameObject.SetActive(false);
		if (OnCollected != null)
		{
			OnCollected(this);
		}
	}
}
