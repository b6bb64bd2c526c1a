// Stand-in for the vehicle physics asset's GlobalControl: the world's up direction and the ground layers
using UnityEngine;

public static class GlobalControl
{
    public static Vector3 worldUpDir = Vector3.up;
    public static LayerMask groundMaskStatic = -1;
}
