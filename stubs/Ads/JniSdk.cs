// Stands in for the native Android ad SDK bridge (JNI) that ADManager calls.
using System;
using UnityEngine;

public static class JniSdk
{
    // Simulated length of a reward video, in seconds of engine time.
    public const float VideoSeconds = 1f;

    // UNITY_ADS_NO_FILL=1 means the network has no ad loaded.
    static bool NoFill
    {
        get { return Environment.GetEnvironmentVariable("UNITY_ADS_NO_FILL") == "1"; }
    }

    // UNITY_ADS_SKIP=1 means the user skips the video: the result sent ends in "#false".
    static bool Skip
    {
        get { return Environment.GetEnvironmentVariable("UNITY_ADS_SKIP") == "1"; }
    }

    // msg is "objectName|method|arg"; once the video has played, method is sent to that object
    // with arg, as the native side does through UnitySendMessage.
    public static void ShowVideo(string msg)
    {
        string[] parts = msg.Split(new[] { '|' }, 3);
        if (parts.Length < 3)
        {
            Debug.LogError("JniSdk.ShowVideo: expected \"object|method|arg\", got \"" + msg + "\"");
            return;
        }
        if (NoFill)
        {
            Debug.Log("JniSdk.ShowVideo: no video loaded");
            return;
        }
        Debug.Log("JniSdk.ShowVideo: playing video for " + parts[0] + "." + parts[1]);
        string arg = Skip ? parts[2].Replace("#true", "#false") : parts[2];
        SdkCallbacks.After(VideoSeconds, () =>
        {
            GameObject target = GameObject.Find(parts[0]);
            if (target == null)
            {
                Debug.LogWarning("JniSdk.ShowVideo: no object named " + parts[0]);
                return;
            }
            target.SendMessage(parts[1], arg);
        });
    }

    public static void ShowInterstitialAD(string msg)
    {
        Debug.Log("JniSdk.ShowInterstitialAD: " + msg);
    }

    public static bool isVideoReady(string adName)
    {
        return !NoFill;
    }

    public static void Log(string msg)
    {
        Debug.Log("JniSdk: " + msg);
    }
}
