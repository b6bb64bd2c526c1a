/*
 * Gives each MonoBehaviour type one lazily found scene instance: Instance searches the scene when
 * none is cached or the cached one was destroyed. Exists goes through Instance, so each call
 * searches again while none exists.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    public static bool Exists
    {
        get { return Instance != null; }
    }
}
