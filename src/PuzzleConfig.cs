/*
 * Serializable game settings loaded through ConfigManager. They cover ad setup, update and
 * maintenance switches, cash and ad-interval values, feature toggles for rewards, wheel, box and
 * sign-in, and the server URL. Header attributes label fields in the Unity inspector.
 */
using RenteNor.Config;

[System.Serializable]
public class PuzzleConfig : DefaultGameConfig {
    /// <summary>
    /// Passed to AdManager.InitAd when the config loads.
    /// </summary>
    public AdConfig[] adConfigs;

    /// <summary>
    /// When true, OnConfigLoaded runs the update check with updateUrl.
    /// </summary>
    public bool updateOn = false; //热更开关
    public string updateUrl;

    public bool enableReenterAd;
    public int maxCanSeeLevel = 120;//最大的游戏关卡数（话费的依据? 关卡从1开始）

    public int everyLevelADLimit = 5;

    public bool enableSplash = false;

    public string splashAdID = "YOUR_SPLASH_AD_ID";

    public int beforeCashLimitADInterval = 2;
    
    public double intervalADCashLimit = 20.00;
    
    public int afterCashLimitADInterval = 1;
    
    public double afterCashLimitReward = 0.30f;
    public double afterCashLimitCP = 0.70f;

    [UnityEngine.Header("是否开启五元红包")]
    public bool isOpenRedEnvelope = false;
    [UnityEngine.Header("是否开启通关红包")]
    public bool isOpenThroughPassCash = false;
    [UnityEngine.Header("是否开启 Log")]
    public bool isOpenLog;

    public int getCashFailInterval = 15;
    public int getCashSuccessInterval = 50;
    
    public int redPacketCashLimit = 100;//提现红包限制    

    /// <summary>
    /// PuzzleADManager shows its restart tip once this many rewarded-video attempts in a row have
    /// failed.
    /// </summary>
    public int rewardADTipsCount = 5;//免费广告提示

    public string nativeId = "YOUR_NATIVE_AD_ID";
    
    /// <summary>
    /// Read in GameInit to initialize PuzzleNetManager.
    /// </summary>
    public string serverUrl = "https://puzzle.example/puzzle/";

    public int openCommentPromptLevel = 5;
    public int openCommentPromptPercent = 100;

    // excel 热更
    public string excelVersion = "1.0.0";
    public string excelMD5 = "80bf4e71292fc9f4a1d75b63a51cf38c";
    public string excelUpdateUrl = "";

    [UnityEngine.Header("最大转盘次数")]

    public int maxWheelCount = 10;

    [UnityEngine.Header("领取红包时间限制（小时）")]
    public int cashMinTimeLimitHour = 100;

    [UnityEngine.Header("提示词")]
    public string maintenanceTipTitle = "服务器正在维护";
    public string maintenanceTipContent = "服务器正在维护，请您稍后再尝试登录";

    [UnityEngine.Header("是否开启维护")]
    public bool isServerMaintenance = false;
    
    [UnityEngine.Header("是否开启提现")]
    public bool isOpen03Cash = false;
    [UnityEngine.Header("开启提现局数")]
    public int isOpen03CashLimit = 5;

    [UnityEngine.Header("是否开启在线奖励")]
    public bool isOpenOnlineReward;


    [UnityEngine.Header("是否开启签到")]
    public bool isOpenSignReward;

    [UnityEngine.Header("是否强制开启红包界面")]
    public bool isRedPacketForceOpen = true;

    [UnityEngine.Header("是否开启大转盘")]
    public bool isOpenWheel = true;

    [UnityEngine.Header("是否开启宝箱")]
    public bool isOpenBoxReward = true;

    [UnityEngine.Header("滑动教学引导出现关卡")]
    public int guideHandLevel = 10;

    [UnityEngine.Header("是否在审核")]
    public bool isInAudit = true;

    [UnityEngine.Header("强制开启广告（用于自测）")]
    public bool isForceLoadAd = true;

}
