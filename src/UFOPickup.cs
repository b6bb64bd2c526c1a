/*
 * A UFO pickup that descends when Land is called, circles its spawn point in X and Z every frame,
 * and pulses its beam while landed. After its lifespan it rises back to its starting height and
 * destroys itself. The first trigger contact with a Car-tagged collider plays a dissolve, awards
 * the "adamski" car and plays a sound.
 */
using UnityEngine;
using DG.Tweening;

public class UFOPickup : MonoBehaviour {
	[SerializeField]
	private Renderer beam;
	private float beamFlashSpeed = 2;
	private float lifeTimer;
	private bool isHit;
	private bool isLeaving;
	private bool hasLanded;
	private float landDuration = 20;
	private Renderer[] myRenderer;
	private Transform myTransform;
	private float moveOffset = 1;
	private float moveSpeed = 1;
	private Vector3 originalPosition;
	private float lifespan = 35;
	private float beamStrength;

	private void Awake() {
		if (myRenderer == null) {
			myRenderer = GetComponentsInChildren<Renderer>();
		}

		if (myTransform == null) {
			myTransform = transform;
		}

		beam.sharedMaterial.SetFloat("_Softness", 0);

		// Its starting height is the height it climbs back to when leaving, and its X and Z are
		// the centre of the hover circle.
		originalPosition = transform.position;
	}

	public void Land(float heightY) {
		// Takes 20 seconds with OutCirc easing, and hasLanded only turns true on completion, which
		// is what starts the lifetime count in Update.
		myTransform.DOMoveY(heightY, landDuration).SetEase(Ease.OutCirc).OnComplete(() => hasLanded = true);
	}

	public void RemoveUFO() {
		myTransform.DOKill();
		Destroy(gameObject);
	}

	private void Update() {
		if (hasLanded && !isLeaving) {

			lifeTimer += Time.deltaTime;

			if (lifeTimer > lifespan) {
				// Setting isLeaving drops Update into the else branch, so this exit tween is
				// started only once.
				isLeaving = true;
				myTransform.DOMoveY(originalPosition.y, landDuration).SetEase(Ease.InCirc).OnComplete(RemoveUFO);
			}

            // PingPong over lifeTimer*2 sweeps 0 to 1 and back every second, and the eased value
            // maps softness into 0.001 to 0.2.
            beamStrength = EasingFunction.EaseInOutQuad(0, 1, Mathf.PingPong(lifeTimer * beamFlashSpeed, 1));
            beam.sharedMaterial.SetFloat("_Softness", Mathf.Lerp(0.001f, 0.2f, beamStrength));
		} else {
            // Before landing and while leaving, softness decays toward 0 by a deltaTime fraction
            // each frame.
            beamStrength = Mathf.Lerp(beamStrength, 0, Time.deltaTime);
            beam.sharedMaterial.SetFloat("_Softness", beamStrength);
		}

		Vector3 newPos = originalPosition;

		// keep hovering on whatever y the ufo is on
		newPos.y = transform.position.y;

		// Traces a circle of radius moveSpeed (1) around the original X and Z, with a period of
		// 2π/moveOffset seconds, while Y is left to the tweens.
		newPos.x += Mathf.Sin(Time.time * moveOffset) * moveSpeed;
		newPos.z += Mathf.Cos(Time.time * moveOffset) * moveSpeed;

		transform.position = newPos;
	}

	private void OnTriggerEnter(Collider other) {
        if (!other.CompareTag("Car")) {
            return;
        }

        // isHit makes the award and sound happen once, even if the car touches the trigger again
        // during the dissolve.
        if(isHit) {
            return;
        }

        isHit = true;
		Dissolve();

		Car.Instance.WinCarById("adamski");
		Audio.Instance.PlayFMOD("World/WinCarDuringGame");
	}

	private void Dissolve() {
		if (myTransform != null) {

			myTransform.DOMove(myTransform.position + new Vector3(0, 3, 0), 0.3f);
			// WorldAxisAdd adds 1801 degrees about Y, so the pickup spins about five turns in 0.2
			// seconds.
			myTransform.DORotate(new Vector3(0, 1801f, 0), 0.2f, RotateMode.WorldAxisAdd);
			// X and Z shrink to zero while Y keeps its scale, and all child renderers are hidden
			// once the shrink ends.
			myTransform.DOScale(new Vector3(0, myTransform.localScale.y, 0), 0.3f).OnComplete(() => SetRenderer(false));
		}
	}

	private void SetRenderer(bool enabled) {
		if (myRenderer == null) {
			return;
		}

		for (int i = 0; i < myRenderer.Length; i++) {
			myRenderer[i].enabled = enabled;
		}
	}
}
