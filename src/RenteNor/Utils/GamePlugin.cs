/*
 * Static helpers that return the screen size in pixels from Unity's Screen and call a Java plugin
 * on Android to show a comment prompt.
 */
using UnityEngine;

namespace RenteNor.Utils
{
    public class GamePlugin
    {

        /// <summary>
        /// 获取屏幕宽度
        /// </summary>
        /// <returns></returns>
        public static float screenBoundsWidth()
        {
            return Screen.width;
        }

        /// <summary>
        /// 获取屏幕高度
        /// </summary>
        /// <returns></returns>
        public static float screenBoundsHeight()
        {
            return Screen.height;
        }

        /// <summary>
        /// 弹出AppStore的评分
        /// </summary>
        public static void showCommentPrompt()
        {
            AndroidJavaClass webViewClass = new AndroidJavaClass("cn.jalrorio.game.android.WebViewPlugin");
            // Gets the plugin's shared instance through its static getInstance, then calls
            // ShowComment on that instance.
            webViewClass.CallStatic<AndroidJavaObject>("getInstance").Call("ShowComment");
        }

        public static void showUpdatePrompt(bool forceUpdate,string title,string desc,string updateURL)
        {
        }
    }
}
