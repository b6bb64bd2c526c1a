/*
 * Moves a rigidbody along its forward axis and watches its local z. It pauses 1 to 3 seconds at
 * each end and then reverses by negating speed.
 */
using UnityEngine;

public class TrainMovement : MonoBehaviour 
{
    [SerializeField]
    Rigidbody rb;
    [SerializeField]
    float speed = 10f;
    [SerializeField]
    float range = 300f;
    bool direction;
    float delay;

    private void Awake()
    {
        ClampInRange();
        SetBoardingDelay();
    }

    private void FixedUpdate()
    {
        if(delay > 0)
        {
            delay -= Time.deltaTime;
            return;
        }

        rb.velocity = transform.forward * speed;
        // Past either limit the train stops and is clamped 0.1 inside, so range 300 gives 299.9
        // and the check does not fire again at once. It then waits and flips direction.
        if(transform.localPosition.z > range || transform.localPosition.z < -range)
        {
            rb.velocity = Vector3.zero;
            ClampInRange();
            SetBoardingDelay();
            FlipDirection();
        }
    }

    private void ClampInRange()
    {
        Vector3 v = transform.localPosition;
        v.z = Mathf.Clamp(v.z, -range + 0.1f, range - 0.1f);
        transform.localPosition = v;
    }

    private void FlipDirection()
    {
        speed = speed * -1f;
    }

    private void SetBoardingDelay()
    {
        delay = Random.Range(1f, 3f);
    }
}
