/*
 * Triggers short vibrations through the Android vibrator system service, ignoring requests that
 * arrive within 0.2 seconds of the last accepted one.
 */
using UnityEngine;

public class IOSVibratePlugin
{
    public static void vibrate(int code)
    {
    }

    public static void vibrateShort(long timeInMillis = 50)
    {
        if (Time.time - lastVibrateTime < vibrateMinInterval)
        {
            return;
        }
        // The timestamp updates before the platform check, so a call at 1.0s blocks one at 1.1s
        // but not one at 1.25s.
        lastVibrateTime = Time.time;
        if (isAndroid())
        {
            Vibrator.Call("vibrate", timeInMillis);
        }
    }

    private static readonly AndroidJavaObject Vibrator =
        new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity")
            .Call<AndroidJavaObject>("getSystemService", "vibrator");

    static float lastVibrateTime = 0f;
    static float vibrateMinInterval = 0.2f;

    private static bool isAndroid()
    {
        return true;
    }
}
