using System;
using System.Collections.Generic;
using UnityEngine;

public static class PhysicsHelper
{
    /// <summary>
    /// Bitwise OR of all masks. An empty array gives 0.
    /// </summary>
    public static LayerMask CombineLayerMask(LayerMask[] masks)
    {
        int num = 0;
        int index = masks.Length;
        while (--index > -1)
            num |= (int) masks[index];
        return (LayerMask) num;
    }

    public static LayerMask NameToLayerMask(params string[] LayerNames)
    {
        if (LayerNames == null || LayerNames.Length == 0)
            return new LayerMask();
        int[] indexes = new int[LayerNames.Length];
        int index = LayerNames.Length;
        while (--index > -1)
            indexes[index] = LayerMask.NameToLayer(LayerNames[index]);
        return PhysicsHelper.IndexesToLayerMask(indexes);
    }

    public static LayerMask IndexesToLayerMask(int[] LayerIndexes)
    {
        int num = 0;
        if (LayerIndexes != null && LayerIndexes.Length > 0)
        {
            int index = LayerIndexes.Length;
            while (--index > -1)
            {
                if (LayerIndexes[index] >= 0)
                {
                    int mask = 1;
                    // Example: layer 8 gives 256. C# masks the shift count to 5 bits, so 32 gives
                    // 1.
                    int value = mask << LayerIndexes[index];
                    num |= value;
                }
            }
        }

        LayerMask layerMask = (LayerMask) num;
        return layerMask;
    }

    /// <summary>
    /// Returns the lowest layer in the mask. A zero mask also yields 0 through LayerMaskToIndexes.
    /// </summary>
    public static int LayerMaskToIndex(LayerMask mask)
    {
        int[] producedLayerMask = PhysicsHelper.LayerMaskToIndexes(mask);
        if (producedLayerMask.Length > 0)
            return producedLayerMask[0];
        return -1;
    }

    public static int[] LayerMasksToIndexes(LayerMask[] masks)
    {
        List<int> intList = new List<int>();
        foreach (LayerMask mask in masks)
            intList.AddRange((IEnumerable<int>) PhysicsHelper.LayerMaskToIndexes(mask));
        return intList.ToArray();
    }

    public static int[] LayerMaskToIndexes(LayerMask mask)
    {
        int num = (int) mask;
        // A zero mask returns { 0 }, i.e. layer 0, not an empty array.
        if (num == 0)
            return new int[1];
        List<int> intList = new List<int>();
        for (int index = 0; index < 32; ++index)
        {
            // Tests the lowest bit while shifting right. Example: mask 0b1010 gives { 1, 3 }.
            if (1 == (1 & num))
                intList.Add(index);
            num >>= 1;
        }

        return intList.ToArray();
    }

    public static LayerMask IndexToLayerMask(int index)
    {
        int mask = 1;
        mask <<= index;
        return (LayerMask) mask;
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
    /// Only the lowest layer of a multi-layer mask is applied.
    /// </summary>
    public static void SetLayerRecursively(Transform transform, LayerMask mask)
    {
        if (transform == (UnityEngine.Object) null)
            return;
        PhysicsHelper.SetLayerRecursively(transform.gameObject, PhysicsHelper.LayerMaskToIndex(mask));
    }

    public static void SetLayerRecursively(GameObject gameObject, LayerMask mask)
    {
        PhysicsHelper.SetLayerRecursively(gameObject, PhysicsHelper.LayerMaskToIndex(mask));
    }

    public static void SetLayerRecursively(Transform transform, int index)
    {
        if (transform == (UnityEngine.Object) null)
            return;
        PhysicsHelper.SetLayerRecursively(transform.gameObject, index);
    }

    public static void SetLayerRecursively(GameObject gameObject, int index)
    {
        if (gameObject == (UnityEngine.Object) null)
            return;
        // A GameObject holds one layer index, 0..31. Out-of-range values log an error and change
        // nothing.
        if (index < 0 || index > 31)
        {
            Debug.LogError((object) ("SetLayerRecursively ERROR: multi-layer per GameObject not supported: " +
                                     (object) index + "\n"));
        }
        else
        {
            gameObject.layer = index;
            // Enumerating a Transform yields its direct children, inactive ones included.
            // Recursion covers the whole hierarchy.
            foreach (Transform current in gameObject.transform)
                PhysicsHelper.SetLayerRecursively(current, index);
        }
    }
}
