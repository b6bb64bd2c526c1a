using UnityEngine;

/// <summary>
/// The introduction's camera: stays where it is and turns to keep its look target in view.
/// </summary>
public class FallingCam : MonoBehaviour
{
	[SerializeField]
	private float lookSpeed = 5f;

	private Transform lookTarget;
	private Quaternion startRotation;

	private void Awake()
	{
		startRotation = transform.rotation;
	}

	public void SetLookTarget(Transform target)
	{
		lookTarget = target;
	}

	/// <summary>
	/// Drops the target and turns back to the starting view.
	/// </summary>
	public void Reset()
	{
		lookTarget = null;
		transform.rotation = startRotation;
	}

	private void LateUpdate()
	{
		if (lookTarget == null)
		{
			return;
		}
		Vector3 direction = lookTarget.position - transform.position;
		if (direction.sqrMagnitude > 0f)
		{
			Quaternion wanted = Quaternion.LookRotation(direction);
			transform.rotation = Quaternion.Slerp(transform.rotation, wanted, lookSpeed * Time.deltaTime);
		}
	}
}
