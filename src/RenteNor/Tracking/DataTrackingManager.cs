/*
 * Reports analytics events as plain text through EventReport once the remote config has loaded and
 * enables tracking. Init supplies the app config whose lang goes into each report.
 */
using System.Collections.Generic;
using System.Text;
using RenteNor.BuildTools.Config;
using RenteNor.Config;
using RenteNor.Net;
using RenteNor.Singleton;
using RenteNor.Utils;
using UnityEngine;

namespace RenteNor.Tracking
{
    /// <summary>
    /// Sends events through EventReport once the remote config has loaded with openDataTracker on;
    /// earlier events are dropped, as ErrorReport does with errors.
    /// </summary>
    public class DataTrackingManager : SingletonMonoBehaviour<DataTrackingManager>
    {
        private AppConfig appConfig;

        public void Init(AppConfig config)
        {
            appConfig = config;
        }

        public void trackEvent(string eventName, Dictionary<string, string> data)
        {
            // Order matters here: shouldOpenDataTracker is asked only after IsRemoteConfigLoaded
            // is true.
            if (!GameConfigHelper.IsRemoteConfigLoaded() || !GameConfigHelper.GetRemoteConfig<IGameConfig>().shouldOpenDataTracker())
            {
                return;
            }
            // Same "key:value" lines as the ErrorReport payload.
            StringBuilder sb = new StringBuilder();
            sb.Append("APPIdentifier:").Append(Application.identifier).Append('\n');
            sb.Append("AppVersion:").Append(Application.version).Append('\n');
            // Without Init, the Lang line is still sent, with an empty value.
            sb.Append("Lang:").Append(appConfig != null ? appConfig.lang : "").Append('\n');
            sb.Append("GameUDID:").Append(GameUtils.GetUDID()).Append('\n');
            sb.Append("Time:").Append(GameUtils.CurrentTimeMillis()).Append('\n');
            sb.Append("Event:").Append(eventName).Append('\n');
            if (data != null)
            {
                foreach (var pair in data)
                {
                    // For example, event "level_win" with data {level: 3} ends with the lines
                    // "Event:level_win" and "level:3". A data key named like a fixed field, such
                    // as Time, adds a second line rather than replacing the first.
                    sb.Append(pair.Key).Append(':').Append(pair.Value).Append('\n');
                }
            }
            UnityEngine.Debug.Log("trackEvent:" + eventName);
            EventReport.GetInstance().SendEvent(sb.ToString());
        }
    }
}
