/*
 * Sets a layer on an object and then, depth first, on every descendant, inactive ones included.
 */
using UnityEngine;

public static class GameObjectHelper
{
    public static void ApplyLayerRecursive(GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        Transform transform = gameObject.transform;
        for (int i = 0; i < transform.childCount; i++)
        {
            ApplyLayerRecursive(transform.GetChild(i).gameObject, layer);
        }
    }
}
