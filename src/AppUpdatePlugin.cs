using UnityEngine;

public class AppUpdatePlugin
{
    private static AppUpdatePlugin instance;

    public static AppUpdatePlugin Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AppUpdatePlugin();
            }

            return instance;
        }
    }

    private AppUpdatePlugin()
    { }

    /// <summary>
    /// The Java side fetches url, compares with the installed version and prompts for the update.
    /// </summary>
    public void CheckUpdate(string url)
    {
        AndroidJavaObject obj = new AndroidJavaClass("cn.jalrorio.game.android.update.AppUpdatePlugin").CallStatic<AndroidJavaObject>("getInstance");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        obj.Call("checkUpdate", jo, url, Application.version);
    }
}
