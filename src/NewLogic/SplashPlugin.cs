/*
 * Controls a native Android splash ad through one shared instance, using PlayerPrefs to carry the
 * splash setting from one launch to the next. At startup, CheckSplash shows a splash from the
 * values saved in an earlier run. When the game config arrives, OnConfigLoad stores its first ad
 * config and splash settings. It then shows the splash only if none has been shown yet in this
 * run.
 */
using LitJson;
using RenteNor.Config;
using System;
using System.Text;
using UnityEngine;
using NewLogic.eval;

namespace NewLogic
{
    public class SplashPlugin
    {
        /// <summary>
        /// Created lazily by GetInstance; the private constructor makes GetInstance the only way to
        /// obtain an instance.
        /// </summary>
        private static SplashPlugin instance;

        private const string SAVE_CONFIG_NAME = "ADManagerConfig";

        /// <summary>
        /// Set once a splash is shown and never reset, so within one run OnConfigLoad skips a
        /// second splash after CheckSplash has already shown one.
        /// </summary>
        private bool isHaveFirstshow;

        private AdConfig _adConfig;

        public static SplashPlugin GetInstance()
        {
            if (instance == null)
            {
                instance = new SplashPlugin();
            }

            return instance;
        }

        private SplashPlugin()
        { }

        private void ShowSplash(string splashID)
        {
            // Needs a running Android player, because the native plugin singleton is given the
            // current Unity activity along with the ad ID.
            AndroidJavaObject obj = new AndroidJavaClass("cn.jalrorio.game.android.splash.SplashAdPlugin").CallStatic<AndroidJavaObject>("getInstance");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            obj.Call("showSplashAd", jo,splashID);
            isHaveFirstshow = true;
        }

        private void setSplashParameter(bool enableSplash,string splashID)
        {
            AndroidJavaObject obj = new AndroidJavaClass("cn.jalrorio.game.android.splash.SplashAdPlugin").CallStatic<AndroidJavaObject>("getInstance");
            obj.Call("setSplashParameter", enableSplash, splashID);
        }

        public void CheckSplash()
        {
            // Reads only what OnConfigLoad saved in an earlier run; a missing flag defaults to 0,
            // and an empty ID also means no splash.
            if (PlayerPrefs.GetInt("enableSplash", 0) > 0)
            {
                string splashID = PlayerPrefs.GetString("splashID", "");
                if (!string.IsNullOrEmpty(splashID))
                {
                    this.ShowSplash(splashID);
                }
            }
        }

        private void SaveConfig(AdConfig config)
        {
            PlayerPrefs.SetString(SAVE_CONFIG_NAME, JsonUtility.ToJson(config));
        }

        private AdConfig LoadPlayerPrefsConfig()
        {
            // After the first successful parse the config is cached in _adConfig; on a parse error
            // the message is logged, the field stays null and null is returned.
            if (_adConfig != null)
            {
                return _adConfig;
            }

            string jsonStr = PlayerPrefs.GetString(SAVE_CONFIG_NAME, "");
            if (!string.IsNullOrEmpty(jsonStr))
            {
                try
                {
                    _adConfig = JsonUtility.FromJson<AdConfig>(jsonStr);
                }
                catch (Exception e)
                {
                    Debug.Log("解析本地广告配置出错" + e.Message);
                }
            }

            return _adConfig;
        }

        public void OnConfigLoad(PuzzleConfig gameConfig)
        {
            // Only the first entry of adConfigs is persisted, so the list must hold at least one
            // element.
            this.SaveConfig(gameConfig.adConfigs[0]);

            if (gameConfig.enableSplash && !string.IsNullOrEmpty(gameConfig.splashAdID))
            {
                PlayerPrefs.SetInt("enableSplash", 1);
                PlayerPrefs.SetString("splashID", gameConfig.splashAdID);
                if (gameConfig.enableSplash && !this.isHaveFirstshow)
                {
                    ShowSplash(gameConfig.splashAdID);
                }
            }
            else
            {
                // Clearing both keys means CheckSplash shows nothing on the next launch.
                PlayerPrefs.SetInt("enableSplash", 0);
                PlayerPrefs.SetString("splashID", "");
            }
        }
    }
}
