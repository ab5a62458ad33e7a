using System;
using UnityEngine;

namespace RenteNor.BuildTools.Config
{
    /// <summary>
    /// Read once from the text asset Resources/Configs/AppConfig.
    /// </summary>
    [Serializable]
    public class AppConfig
    {
        private static AppConfig instance;

        public string lang;
        public LocalizedConfig localizedConfig;

        public static AppConfig Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = JsonUtility.FromJson<AppConfig>(Resources.Load<TextAsset>("Configs/AppConfig").text);
                }
                return instance;
            }
        }

        public LocalizedConfig GetLocalizedConfig()
        {
            return localizedConfig;
        }
    }

    [Serializable]
    public class LocalizedConfig
    {
        /// <summary>
        /// Format string: {0} is the app version, {1} the time in ms.
        /// </summary>
        public string configURL;
    }
}
