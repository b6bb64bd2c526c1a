/*
 * Converts between Unity layer names, layer indexes and 32-bit layer masks, and assigns a layer to
 * a GameObject and all its descendants. Name and index conversions build masks with one bit per
 * layer, and the SetLayerRecursively overloads reduce a mask to a single index before walking the
 * hierarchy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PhysicsHelper
{
    public static LayerMask CombineLayerMask(LayerMask[] masks)
    {
        int combined = 0;
        int index = masks.Length;
        while (--index > -1)
            combined |= masks[index];
        return (LayerMask) combined;
    }

    public static LayerMask NameToLayerMask(params string[] layerNames)
    {
        // Names unknown to Unity come back as -1 from NameToLayer and are skipped when building
        // the mask.
        if (layerNames == null || layerNames.Length == 0)
            return new LayerMask();
        int[] indexes = new int[layerNames.Length];
        int index = layerNames.Length;
        while (--index > -1)
            indexes[index] = LayerMask.NameToLayer(layerNames[index]);
        return IndexesToLayerMask(indexes);
    }

    public static LayerMask IndexesToLayerMask(int[] layerIndexes)
    {
        int combined = 0;
        if (layerIndexes != null && layerIndexes.Length > 0)
        {
            int index = layerIndexes.Length;
            while (--index > -1)
            {
                // Negative indexes are skipped; indexes {0, 3} give 1 | 8 = 9.
                if (layerIndexes[index] >= 0)
                {
                    combined |= 1 << layerIndexes[index];
                }
            }
        }

        return (LayerMask) combined;
    }

    /// <summary>
    /// Returns the lowest layer set in the mask; an empty mask yields 0 through LayerMaskToIndexes.
    /// </summary>
    public static int LayerMaskToIndex(LayerMask mask)
    {
        int[] layers = LayerMaskToIndexes(mask);
        if (layers.Length > 0)
            return layers[0];
        return -1;
    }

    public static int[] LayerMasksToIndexes(LayerMask[] masks)
    {
        List<int> layers = new List<int>();
        foreach (LayerMask mask in masks)
            layers.AddRange(LayerMaskToIndexes(mask));
        return layers.ToArray();
    }

    /// <summary>
    /// Scans bits from lowest to highest, so mask 9 gives {0, 3}.
    /// </summary>
    public static int[] LayerMaskToIndexes(LayerMask mask)
    {
        int bits = mask;
        // An empty mask returns a single-element array holding 0.
        if (bits == 0)
            return new int[1];
        List<int> layers = new List<int>();
        for (int index = 0; index < 32; ++index)
        {
            if (1 == (1 & bits))
                layers.Add(index);
            bits >>= 1;
        }

        return layers.ToArray();
    }

    public static LayerMask IndexToLayerMask(int index)
    {
        return (LayerMask) (1 << index);
    }

    public static int NameToLayer(string layerName)
    {
        return LayerMask.NameToLayer(layerName);
    }

    public static string LayerToName(int layer)
    {
        return LayerMask.LayerToName(layer);
    }

    /// <summary>
    /// A mask with several layers is reduced to its lowest layer before assignment.
    /// </summary>
    public static void SetLayerRecursively(Transform transform, LayerMask mask)
    {
        if (transform == null)
            return;
        SetLayerRecursively(transform.gameObject, LayerMaskToIndex(mask));
    }

    public static void SetLayerRecursively(GameObject gameObject, LayerMask mask)
    {
        SetLayerRecursively(gameObject, LayerMaskToIndex(mask));
    }

    public static void SetLayerRecursively(Transform transform, int index)
    {
        if (transform == null)
            return;
        SetLayerRecursively(transform.gameObject, index);
    }

    public static void SetLayerRecursively(GameObject gameObject, int index)
    {
        if (gameObject == null)
            return;
        // Values outside 0..31 are not single layers; they log an error and leave the hierarchy
        // unchanged.
        if (index < 0 || index > 31)
        {
            Debug.LogError("SetLayerRecursively ERROR: multi-layer per GameObject not supported: " +
                           index + "\n");
        }
        else
        {
            gameObject.layer = index;
            // Enumerating a Transform visits its direct children, and each recursive call handles
            // that child's own subtree.
            foreach (Transform current in gameObject.transform)
                SetLayerRecursively(current, index);
        }
    }
}
