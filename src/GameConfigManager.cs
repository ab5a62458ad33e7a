/*
 * Boots the app as one persistent instance. Start loads the local tables, starts login and then
 * requests the remote config. When that config arrives, OnConfigLoaded sets up ads, the optional
 * update check and the splash, then calls GameInit. GameInit marks the config as loaded, points
 * the network layer at the configured server and logs in as a guest if no login exists. The
 * third-config callback runs only GameInit.
 */
using System;
using Config;
using RenteNor.ad;
using RenteNor.BuildTools.Config;
using RenteNor.Config;
using RenteNor.Singleton;
using RenteNor.Tracking;
using Network;
using Network.Proto;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Random = UnityEngine.Random;



public class GameConfigManager : MonoBehaviour {

    private bool gameConfigManagerLoadDone;
    public static GameConfigManager Instance {
        get { return instance; }
    }

    private static GameConfigManager instance;

    private void Awake() {
        // Any later copy destroys its own object, so only the first instance persists across
        // scenes.
        if (instance != null) {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this);
    }

    void Start() {
        NewLogic.SplashPlugin.GetInstance().CheckSplash();
        Config.TemplateManager.Instance.Init();//读取excel表

        LoginSceneManager.Instance.StartGame();//开始登录游戏

        Init();//初始化基础数据
    }

    public void Init() {

        LocalizedConfig localized = AppConfig.Instance.GetLocalizedConfig();


        ReenterAd.Instance.StateListener =

            new NewLogic.NewApplicationStateListener();
        DataTrackingManager.Instance.Init(RenteNor.BuildTools.Config.AppConfig.Instance);

        // Loading is asynchronous; results arrive later through the callbacks passed here.
        ConfigManager<PuzzleConfig>.Instance.Init(this, localized.configURL,
            OnConfigLoaded, OnConfigLoadedFaild, null, OnThirdCofigLoad);//加载远程config

    }

    private void OnConfigLoaded(PuzzleConfig config) {
        AdManager.Instance.InitAd(config.adConfigs, config);//加载广告



        if (config.updateOn) {
            AppUpdatePlugin.Instance.CheckUpdate(config.updateUrl);//检查更新（打包关闭）
        }

        // The done flag is set on both success and failure.
        gameConfigManagerLoadDone = true;

        NewLogic.SplashPlugin.GetInstance().OnConfigLoad(config);
        GameInit(config);
    }

    private void OnThirdCofigLoad(PuzzleConfig config) {
        GameInit(config);
    }

    private void OnConfigLoadedFaild() {
        gameConfigManagerLoadDone = true;
    }

    private void GameInit(PuzzleConfig config) {
        SceneDataManager.Instance.isConfigLoadOver = true;

        // The server URL is read from the config held by ConfigManager, not from the config
        // argument.
        PuzzleNetManager.Instance.Init(ConfigManager<PuzzleConfig>.Instance.GetConfig().serverUrl);//初始化服务器信息
        EventManager.Instance.InvokeEventType(EventManager.EventType.InAudit);//启用广告

        // Guest login runs only while loginState is NoLogin.
        if (SceneDataManager.Instance.loginState == LoginState.NoLogin) {

            SceneDataManager.Instance.VisitLogin();//游客登录
        }
    }
}
