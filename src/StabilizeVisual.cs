using UnityEngine;

/// <summary>
/// Shows the stabilize effect while the player stabilizes, turned toward a look-at target when
/// one is set.
/// </summary>
public class StabilizeVisual : MonoBehaviour
{
    [SerializeField]
    private GameObject visual;

    private CarInput carInput;
    private Transform lookAtTarget;

    private void Awake()
    {
        carInput = GetComponentInParent<CarInput>();
        visual.SetActive(false);
    }

    public void SetStabilizeLookAtTarget(Transform target)
    {
        lookAtTarget = target;
    }

    private void LateUpdate()
    {
        visual.SetActive(carInput.Stabilizing);
        if (carInput.Stabilizing && lookAtTarget != null)
        {
            visual.transform.LookAt(lookAtTarget);
        }
    }
}
