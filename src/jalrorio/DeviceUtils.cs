/*
 * Reads two device identifiers: the Android ANDROID_ID through JNI via the current activity's
 * content resolver, and Unity's own device unique identifier.
 */
using UnityEngine;

namespace jalrorio {
    public class DeviceUtils
    {
        public static string getDeviceIdfa()
        {
            // Needs the Android player; the call chain goes UnityPlayer, current activity, content
            // resolver, Settings.Secure.
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
            AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
            return secure.CallStatic<string>("getString", contentResolver, "android_id");
        }
        public static string getDeviceUDID()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }

    }
}
