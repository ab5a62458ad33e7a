/*
 * Lazily builds a single record of device and app details on first access. It turns that record,
 * together with the player's saved token, into a fresh dictionary of request parameters.
 */
using UnityEngine;

namespace jalrorio{

    public class DeviceInfo
    {
        public string Device;           // 设备类型
        public string DeviceType;       // 手机类型
        public string DeviceVersion;    // 设备系统
        public string DeviceUDID;       // 设备唯一标识
        public string DeviceIdfa;       // 设备广告标识符
        public string AppVersion;       // app版本

        /// <summary>
        /// Filled once on first Instance access and kept afterwards, so device values are not read
        /// again.
        /// </summary>
        private static DeviceInfo _instance;

        private DeviceInfo(){}

        public static DeviceInfo Instance{
            get{
                if(_instance==null){
                    _instance = new DeviceInfo();
                    // Device is always reported as android, whatever the platform.
                    _instance.Device = "android";
                    _instance.DeviceType = SystemInfo.deviceModel;
                    _instance.DeviceVersion = SystemInfo.operatingSystem;
                    _instance.DeviceIdfa = DeviceUtils.getDeviceIdfa();
                    _instance.DeviceUDID = DeviceUtils.getDeviceUDID();
                    _instance.AppVersion = Application.version;
                }
                return _instance;
            }
        }

      

        public System.Collections.Generic.Dictionary<string, string> GetBaseParameters(){
            // The timestamp is Time.time, seconds since the game started, not wall-clock time; a
            // new dictionary is returned on every call.
            return new System.Collections.Generic.Dictionary<string, string>{
                {"PlayerToken", GetPlayerToken()},
                {"timestamp", Time.time.ToString()},
                {"Device", Device},
                {"DeviceType", DeviceType},
                {"DeviceVersion", DeviceVersion},
                {"DeviceUDID", DeviceUDID},
                {"DeviceIdfa", DeviceIdfa},
                {"Appversion", AppVersion}
            };
        }


        /// <summary>
        /// Prefers a non-empty NormalToken, then a non-empty VisitorToken, and falls back to the
        /// literal FirstIn when neither is saved.
        /// </summary>
        private string GetPlayerToken(){

            if( !string.IsNullOrEmpty(PlayerPrefs.GetString("NormalToken"))){
                return PlayerPrefs.GetString("NormalToken");
            }

            if( !string.IsNullOrEmpty(PlayerPrefs.GetString("VisitorToken"))){
                return PlayerPrefs.GetString("VisitorToken");
            }
            return "FirstIn";
        }


    }

}
