// Stands in for the native SDK threads that answer later: runs SDK answers on the engine's frames.
using System;
using System.Collections;
using UnityEngine;

// Shared by the Ads, Purchasing and Sharing stand-ins. Answers run from coroutines on one
// DontDestroyOnLoad object, so they follow the engine's simulated time and vanish on EngineLoop.Reset.
internal class SdkCallbacks : MonoBehaviour
{
    const string ObjectName = "[SdkCallbacks]";
    static SdkCallbacks runner;

    static SdkCallbacks Runner
    {
        get
        {
            if (runner == null)
            {
                var go = new GameObject(ObjectName);
                DontDestroyOnLoad(go);
                runner = go.AddComponent<SdkCallbacks>();
            }
            return runner;
        }
    }

    // Runs action after the given simulated seconds; 0 means on the next frame.
    public static void After(float seconds, Action action)
    {
        Runner.StartCoroutine(Wait(seconds, action));
    }

    // Runs routine as a coroutine of the SDK.
    public static void Run(IEnumerator routine)
    {
        Runner.StartCoroutine(routine);
    }

    static IEnumerator Wait(float seconds, Action action)
    {
        if (seconds > 0f)
        {
            yield return new WaitForSeconds(seconds);
        }
        else
        {
            yield return null;
        }
        action();
    }
}
