/*
 * Component whose Start and Update hooks are both empty, so it does nothing.
 */
using UnityEngine;

public class NintendoInput : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
