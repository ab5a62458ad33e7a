using System;
using System.Collections.Generic;
using UnityEngine;

namespace RenteNor.Utils
{
    public static class GameUtils
    {
        /// <summary>
        /// PlayerPrefs key of the device id the server gave at login.
        /// </summary>
        public const string CommonUtils_UDID = "CommonUtils_UDID";

        private static readonly Dictionary<string, Type> classCache = new Dictionary<string, Type>();

        /// <summary>
        /// The id saved from the server's login reply, else the device's own id.
        /// </summary>
        public static string GetUDID()
        {
            string udid = PlayerPrefs.GetString(CommonUtils_UDID, "");
            return string.IsNullOrEmpty(udid) ? DeviceUtils.getDeviceUDID() : udid;
        }

        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// Finds a class of the game assembly by its full name, e.g. "GCLogin"; null if none.
        /// </summary>
        public static Type GetClassByName(string name)
        {
            Type type;
            if (!classCache.TryGetValue(name, out type))
            {
                type = typeof(GameUtils).Assembly.GetType(name);
                classCache[name] = type;
            }
            return type;
        }

        /// <summary>
        /// The label ConfigManager saved after the last config load; empty on the first run.
        /// </summary>
        public static string GetUserLabel()
        {
            return PlayerPrefs.GetString("userLabel", "");
        }

        /// <summary>
        /// 3723000 gives "01:02:03", 62000 gives "01:02"; negative values show as "00:00".
        /// </summary>
        public static string formatLeftTime(long millis)
        {
            long seconds = Math.Max(0, millis) / 1000;
            long hours = seconds / 3600;
            if (hours > 0)
            {
                return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, seconds / 60 % 60, seconds % 60);
            }
            return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
        }

        public static float screenBoundsWidth()
        {
            return GamePlugin.screenBoundsWidth();
        }

        public static float screenBoundsHeight()
        {
            return GamePlugin.screenBoundsHeight();
        }
    }
}
