using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using RenteNor.BuildTools;
using RenteNor.Utils;

namespace RenteNor.Config
{
    using Debug = UnityEngine.Debug;
    public class ConfigManager<T> where T:IGameConfig,new()
    {
        public event Action<T> OnConfigLoadedEvent;
        public event Action onConfigFailedEvent;

        private static ConfigManager<T> instance = null;
        private T config;
        private GameConfigGroup<T> _configGroup;

        private string remoteURL;
        private bool configLoaded;
        private bool remoteLoaded;

        private ThirdPartyConfigLoader _configLoader;

        public static ConfigManager<T> Instance
        {
            get
            {
                if (ConfigManager<T>.instance == null)
                {
                    ConfigManager<T>.instance = new ConfigManager<T>();
                }
                return ConfigManager<T>.instance;
            }
        }

        private MonoBehaviour monoBehaviour;

        private ConfigManager()
        {
        }

        public void Init(MonoBehaviour monoBehaviour, string remoteURL, Action<T> onConfigLoaded, Action onConfigFailed = null,ThirdPartyConfigLoader thirdPartyConfigLoader = null)
        {
            Init(monoBehaviour, remoteURL, onConfigLoaded, onConfigFailed, thirdPartyConfigLoader, null);
        }

        public Action<T> onRemoteConfigLoadedEvent;

        public void Init(MonoBehaviour monoBehaviour, string remoteURL, Action<T> onConfigLoaded, Action onConfigFailed, ThirdPartyConfigLoader thirdPartyConfigLoader, Action<T> onRemoteConfigLoaded)
        {
            this.monoBehaviour = monoBehaviour;
            this.remoteURL = remoteURL;
            this._configLoader = thirdPartyConfigLoader;
            OnConfigLoadedEvent += onConfigLoaded;
            if (onConfigFailed != null)
            {
                onConfigFailedEvent += onConfigFailed;
            }

            if (onRemoteConfigLoaded != null)
            {
                onRemoteConfigLoadedEvent += onRemoteConfigLoaded;
            }
            monoBehaviour.StartCoroutine(StartLoad());
        }

        private bool _enableRemoteRetryInEditor;
        public void EnableRemoteRetryInEditorMode()
        {
            this._enableRemoteRetryInEditor = true;
        }

        IEnumerator StartLoad()
        {
            Debug.Log("Start Load Config!");
            while (!configLoaded)
            {
                yield return loadConfig(true); 
                if (configLoaded)
                {
                    break;
                }
                yield return new WaitForSeconds(5);
            }
            Debug.Log("Config Loaded!");

            if (OnConfigLoadedEvent != null && config != null)
            {
                try
                {
                    OnConfigLoadedEvent(config);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
            
            
            if (onRemoteConfigLoadedEvent != null && remoteLoaded && config != null)
            {
                try
                {
                    onRemoteConfigLoadedEvent(config);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }

#if UNITY_EDITOR
            if (_enableRemoteRetryInEditor)
            {
#endif
                if (!remoteLoaded)
                {
                    Debug.Log("Start Load Remote Config!");
                    while (onRemoteConfigLoadedEvent != null && (!remoteLoaded))
                    {
                        yield return loadConfig(false);
                        if (!remoteLoaded)
                        {
                            yield return new WaitForSeconds(1);
                        }
                    }
                    Debug.Log("Remote Config Loaded!");
                    GameConfigHelper.SetGameConfig(config);
                    if (onRemoteConfigLoadedEvent != null && config != null)
                    {
                        onRemoteConfigLoadedEvent(config);
                    }
                }
                else
                {
                    GameConfigHelper.SetGameConfig(config);
                }
#if UNITY_EDITOR
            }
#endif
        }

        private void onFail()
        {
            if (onConfigFailedEvent != null)
            {
                onConfigFailedEvent();
            }
        }

        private string loadLocalGameConfig()
        {
            TextAsset configAsset = Resources.Load<TextAsset>("Configs/GameConfig/GameConfig");
            return configAsset.text;
        }

        private WWW loadRemoteConfig()
        {
            string url =
                string.Format(remoteURL, Application.version, DateTimeOffset.Now.ToUnixTimeMilliseconds());
            WWW www = new WWW(url);
            Debug.Log("config url:" + url);
            return www;
        }

        IEnumerator loadConfig(bool readLocal = true)
        {
            Debug.Log("Load Config. ReadLocal=" + readLocal);
            string text = "";
            var www = loadRemoteConfig();

            yield return www;

            if ((!string.IsNullOrEmpty(www.error)) || (string.IsNullOrEmpty(www.text)))
            {
                Debug.Log("error:" + www.error);
                Debug.Log("text:" + www.text);
                Debug.LogError(www.error+", readLocal:" + readLocal);
                if (readLocal)
                {
                    string configText = loadLocalGameConfig();
                    if (!string.IsNullOrEmpty(configText))
                    {
                        text = configText;
                        configLoaded = true;
                        Debug.Log("use local gameconfig!");
                    }
                    else
                    {
                        Debug.LogError("load config fail!" + www.error);
                        configLoaded = false;
                        this.onFail();
                        yield return 0;
                    }
                }
                else
                {
                    yield return 0;
                }
            }
            else
            {
                configLoaded = true;
                remoteLoaded = true;
                text = www.text;
            }
            www.Dispose();
            Debug.Log(text);
            yield return ParseConfig(text);
        }

        private IEnumerator ParseConfig(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                try
                {
                    //config json是XXX群组对象，要取得一个里面的配置
                    _configGroup =
                        JsonUtility.FromJson<GameConfigGroup<T>>(text);
                }
                catch (Exception e)
                {
                    this.onFail();
                    throw e;
                }

                if (_configLoader != null && _configGroup.enableConfigLoader)
                {
                    Debug.Log("Start load config from thirdparty config loader!");
                    yield return _configLoader.loadConfig(text, _configGroup.configLoaderTimeout);
                    text = _configLoader.getConfig();
                    Debug.Log("Config load from thirdparty config loader:" + text);
                    try
                    {
                        var configGroup = JsonUtility.FromJson<GameConfigGroup<T>>(text);
                        if (configGroup != null && configGroup.configs != null && configGroup.configs.Length > 0)
                        {
                            this._configGroup = configGroup;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }

                string userLabel = GameUtils.GetUserLabel();
                Debug.Log("UserLabel:" + userLabel);
                this.config = _configGroup.GetConfigByLabel(userLabel);
                userLabel = this.config.getUserLabel();
                PlayerPrefs.SetString("userLabel", userLabel);
                Debug.Log("UserLabel:" + userLabel);
                yield return 0;
            }
        }

        public T GetConfig()
        {
            if (config == null)
            {
                return new T();
            }
            else
            {
                return config;
            }
        }
    }
}
