using UnityEngine;

namespace RenteNor.Config
{
    /// <summary>
    /// Static access point: SetGameConfig stores one config for GetRemoteConfig to cast back, while
    /// GetConfig reads ConfigManager instead.
    /// </summary>
    public class GameConfigHelper
    {
        private static IGameConfig _Instance;

        public static void SetGameConfig(IGameConfig gameConfig)
        {
            _Instance = gameConfig;
        }

        public static T GetRemoteConfig<T>() where T : IGameConfig
        {
            // Throws InvalidCastException if the stored config is another type.
            return (T)_Instance;
        }

        public static T GetConfig<T>() where T : IGameConfig, new()
        {
            return ConfigManager<T>.Instance.GetConfig();
        }

        public static bool IsRemoteConfigLoaded()
        {
            return _Instance != null;
        }
    }
}
