using UnityEngine;

/// <summary>
/// Shakes its own transform around its resting local position: continuously while Shake(true)
/// holds (boosting), and one fading jolt per ShakeOnce. Sits on the camera object inside the rig,
/// so the rig's follow movement is not disturbed.
/// </summary>
public class CameraShake : MonoBehaviour
{
	[SerializeField]
	private float continuousAmount = 0.03f;
	[SerializeField]
	private float onceAmount = 0.25f;
	[SerializeField]
	private float onceDuration = 0.3f;

	private Vector3 restPosition;
	private bool shaking;
	private float onceTimeLeft;

	private void Awake()
	{
		restPosition = transform.localPosition;
	}

	public void Shake(bool active)
	{
		shaking = active;
	}

	public void ShakeOnce()
	{
		onceTimeLeft = onceDuration;
	}

	private void LateUpdate()
	{
		float amount = shaking ? continuousAmount : 0f;
		if (onceTimeLeft > 0f)
		{
			amount = Mathf.Max(amount, onceAmount * onceTimeLeft / onceDuration);
			onceTimeLeft -= Time.deltaTime;
		}
		transform.localPosition = amount > 0f ? restPosition + Random.insideUnitSphere * amount : restPosition;
	}
}
