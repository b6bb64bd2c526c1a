/*
 * Loads a text asset from a Resources path and deserializes its text into T through
 * SerializeHelper, then calls either the success callback with the object or the failure callback.
 */
using System;
using UnityEngine;

public static class InternalXMLHelper
{
    public static void Load<T>(string path, Action<T> onLoadingSuccessful, Action onLoadingFailed) where T : class
    {
        T result;
        if (!LoadInternalData(path, out result))
        {
            if (onLoadingFailed != null)
                onLoadingFailed();
        }
        else if (onLoadingSuccessful != null)
        {
            onLoadingSuccessful(result);
        }
    }

    private static bool LoadInternalData<T>(string path, out T result) where T : class
    {
        TextAsset dataAsset = Resources.Load<TextAsset>(path);
        // A missing asset logs a warning and returns false with a null result, which Load turns
        // into the failure callback.
        if (dataAsset == null)
        {
            Debug.LogWarning("No " + typeof (T).ToString() + " found at '" + path + "'");
            result = default (T);
            return false;
        }

        result = SerializeHelper.DeserializeString<T>(dataAsset.text);
        return true;
    }
}
