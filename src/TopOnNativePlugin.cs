/*
 * Wraps the Android TopOn native-ad plugin, fetching the Java singleton afresh for each call and
 * invoking a method on it by name. InitSDK hands the plugin the current Unity activity, and
 * ShowNativeByRect converts a UI rect into a pixel box for it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TopOnNativePlugin
{
    private static TopOnNativePlugin instance;

    public static TopOnNativePlugin GetInstance()
    {
        if (instance == null)
        {
            instance = new TopOnNativePlugin();
        }

        return instance;
    }

    private TopOnNativePlugin()
    { }

    private AndroidJavaObject GetPlugin()
    {
        return new AndroidJavaClass("cn.jalrorio.game.android.topon.TopOnNativePlugin").CallStatic<AndroidJavaObject>("getInstance");
    }

    public void InitSDK(string appID, string appKey, string nativeID)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        GetPlugin().Call("initSDK", jo, appID, appKey, nativeID);
    }

    public void HideNative()
    {
        GetPlugin().Call("hideNative");
    }

    /// <summary>
    /// Shows the native ad over rect, shifted by the offsets; the rect's position is taken as screen
    /// pixels (overlay canvas) and turned into Android's top-left origin.
    /// </summary>
    public void ShowNativeByRect(RectTransform rect, int offsetX, int offsetY, string placement, Dictionary<string, string> localExtra)
    {
        float width = rect.rect.width;
        float height = rect.rect.height;
        int left = (int) (rect.position.x - width * rect.pivot.x) + offsetX;
        // Unity's y grows upward and Android's downward. For example, on a 1920-pixel-high screen,
        // a 200-high rect with pivot 0.5 at y 1000 gives top = 1920 - 1000 - 100 = 820.
        int top = (int) (Screen.height - rect.position.y - height * (1 - rect.pivot.y)) + offsetY;
        // The int casts truncate, so a width of 12.7 pixels is sent as 12.
        GetPlugin().Call("showNative", left, top, (int) width, (int) height, placement, "");
    }
}
