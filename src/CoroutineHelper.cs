/*
 * Static delay helpers that run coroutines on a single CoroutineHelper object, created on first
 * use and kept across scene loads, so callers need no MonoBehaviour of their own. Delay waits in
 * scaled time, so a timeScale of zero holds it; DelayUnscaled checks real time once per frame.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs delayed actions on a hidden object of its own.
/// </summary>
public class CoroutineHelper : MonoBehaviour
{
    private static CoroutineHelper runner;

    private static CoroutineHelper Runner
    {
        get
        {
            // Unity's null check also treats a destroyed runner as null, so a new one is made.
            if (runner == null)
            {
                GameObject go = new GameObject("CoroutineHelper");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<CoroutineHelper>();
            }
            return runner;
        }
    }

    public static void Delay(Action action, float seconds)
    {
        Runner.StartCoroutine(DelayRoutine(action, seconds));
    }

    public static void DelayUnscaled(Action action, float seconds)
    {
        Runner.StartCoroutine(DelayUnscaledRoutine(action, seconds));
    }

    private static IEnumerator DelayRoutine(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    private static IEnumerator DelayUnscaledRoutine(Action action, float seconds)
    {
        // Seconds 2 at real time 10 fires on the first frame at or after 12. With seconds 0 or
        // less the loop never yields, so the action runs at once inside StartCoroutine.
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end)
        {
            yield return null;
        }
        action();
    }
}
