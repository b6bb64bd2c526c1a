/*
 * Spins this object about its local z axis at speed degrees per second.
 */
using UnityEngine;

public class TransformRotator : MonoBehaviour 
{
    [SerializeField]
    float speed = 45f;

    private void Update()
    {
        transform.Rotate(Vector3.forward * speed * Time.deltaTime);
    }
}
