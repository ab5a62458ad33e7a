/*
 * Reads device identifiers. On Android it fetches the ANDROID_ID secure setting through the
 * current activity's content resolver using Unity's Java bridge. Otherwise it returns Unity's
 * SystemInfo.deviceUniqueIdentifier.
 */
using System;
using UnityEngine;

/// <summary>
/// 设备工具类
/// 获取设备UDID
/// </summary>
namespace RenteNor.Utils
{
    public class DeviceUtils
    {
        public static String getDeviceIdfa(){
            // These calls go through Unity's Android Java bridge and need the Android player at
            // run time.
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
            AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
            return secure.CallStatic<string>("getString", contentResolver, "android_id");
        }
        public static string getDeviceUDID(){
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
   
}
