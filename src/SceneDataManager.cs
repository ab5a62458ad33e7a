/*
 * Keeps the player's login and game data alive across scenes as a single persistent component
 * backed by PlayerPrefs. Awake restores the cached login record. A successful guest or WeChat
 * login goes through SetLoginData, which stores the token and record, parses the server's game
 * data, refreshes dependent systems and fires EventManager events. While logged in, Update pings
 * every 60 s and announces friend earnings; while logged out, it retries guest login every 30 s.
 * SaveGameData, which OnDestroy also calls, saves the data locally, and to the server as well when
 * logged in.
 */
using DG.Tweening;
using DalnoRa.Game.Common;
using DalnoRa.Game.Scenes;
using RenteNor.Utils;
using LitJson;
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using jalrorio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Logger = UnityEngine.Logger;
using Random = System.Random;

public class CashRecord
{
    public string cashID;
    public string cashDate;
    public int cashNum;
}

/// <summary>
/// Serializable so that server lists can be edited in the Inspector; PuzzleNetManager shows
/// serverId in its dropdown and switches to serverUrl.
/// </summary>
[Serializable]
public class ServerData
{
    public string serverId;
    public string serverUrl;
}

/// <summary>
/// 中控系统,用来传递数据
/// </summary>
public class SceneDataManager : MonoBehaviour
{
    private static SceneDataManager instance;

    /// <summary>
    /// Set only by the first Awake, so it is null before that runs, and every later copy destroys
    /// itself.
    /// </summary>
    public static SceneDataManager Instance
    {
        get { return instance; }
    }

    public const bool isQuickLogin = true;

    /// <summary>
    /// 设备唯一标志
    /// </summary>
    private string uuid;

    /// <summary>
    /// 是重新开始游戏，而不是回退到UI场景的标志bool 
    /// </summary>
    public bool isRePlayGame;


    /// <summary>
    /// 标记最近红包访问时间
    /// </summary>
    public DateTime LastRequestFailTime;

    /// <summary>
    /// Falls back to GameUtils.GetUDID when the field is empty; SetUUID writes PlayerPrefs but does
    /// not change this cached value.
    /// </summary>
    public string UUID
    {
        get
        {
            if (string.IsNullOrEmpty(uuid))
            {
                uuid = GameUtils.GetUDID();
            }

            return uuid;
        }
        set => uuid = value;
    }


    public LoginType loginType;
    public LoginState loginState;

    public bool isConfigLoadOver;

    public GCLogin loginData;

    /// <summary>
    /// 微信用户数据
    /// </summary>
    private WXUserEntity wxUserEntity;

    #region UserInfo

    /// <summary>
    /// 判断主界面是否是 第一次显示
    /// </summary>
    public bool isFirstInMainPage;

    /// <summary>
    /// 最近一次登录的时间
    /// </summary>
    public DateTime lastLoginTime;
    
    public const string TOKEN_KEY="TOKEN_KEN";
    
    private const string PLAYER_GAME_DATA_KEY = "PLAYER_GAME_DATA_KEY";
    private const string PLAYER_LOGIN_DATA_KEY = "PLAYER_LOGIN_DATA_KEY";
    private GameData gameData;

    #endregion

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        loginType=LoginType.No;
        loginState = LoginState.NoLogin;

        // With nothing stored, GetLoginData yields a fresh GCLogin; the red packet flag is reset
        // on every start, whatever was cached.
        loginData = GetLoginData();
        loginData.user.hasRedPacket= false;
        DontDestroyOnLoad(this);
    }
    public WXUserEntity GetWXUserInfo()
    {
        return wxUserEntity; 
    }
    /// <summary>
    /// The handler is added once and stays subscribed, so every load of the scene named LoginScene
    /// restarts the game flow through LoginSceneManager.
    /// </summary>
    private void Start()
    {
        SceneManager.sceneLoaded += (sceneName, sceneMode) =>
        {
            if (sceneName.name == "LoginScene")
            {
                LoginSceneManager.Instance.StartGame();
            }
        }; 
    }

    /// <summary>
    /// 微信登录成功后设置玩家数据
    /// </summary>
    /// <param name="_loginData"></param>
    public void SetLoginData(GCLogin _loginData)
    {
        // A login that carries WeChat user info counts as WeChat; any other counts as a guest
        // visit.
        if(_loginData.user.wxUserInfo!=null)
        {
            Instance.loginType = LoginType.Wechat;
        }
        else
        {
            Instance.loginType = LoginType.Visit;
        }
        // State, record, token and game data are all set before the lives system, red envelope
        // refresh and events run, so any listener that reads this manager sees the new login.
        Instance.loginState = LoginState.HaveLogin;
        loginData = _loginData;
        Instance.SetWXToken(_loginData.user.token);
        SaveLoginData();
        GameDataHandle();
        PuzzleMatchManager.Instance.livesSystem.Init();
        
        if (RedEnvelopeManager.Instance!=null)
        {
            RedEnvelopeManager.Instance.RefreshState();
        }
        //重置是否为第一次显示变量
        isFirstInMainPage = true;
        
        //重置UUID
        SetUUID(_loginData.GetDeviceInfo().deviceUDID);
        
        //模拟值改变
        EventManager.Instance.InvokeEventType(EventManager.EventType.Coins);
        EventManager.Instance.InvokeEventType(EventManager.EventType.PlayerName);
        EventManager.Instance.InvokeEventType(EventManager.EventType.TotalMoney);
        EventManager.Instance.InvokeEventType(EventManager.EventType.WXUserInfo);
    }

    public LoginState GetLoginState()
    {
        return loginState;
    }

    /// <summary>
    /// Every state change stamps lastLoginTime. Logging in zeroes the ping timer, so the first ping
    /// comes 60 s later. Any other state resets loginType to No but leaves the timer as it is, so
    /// Update's 30 s retry counts on from that value.
    /// </summary>
    public void SetLoginState(LoginState state)
    {
        this.loginState = state;
        lastLoginTime=DateTime.Now;
        if (loginState == LoginState.HaveLogin)
        {
            //设置计时器
            onlineTimeCount = 0;
        }
        else
        {
            loginType = LoginType.No;
        }
    }

    #region 数据管理

    public string GetWXToken()
    {
        return PlayerPrefs.GetString(TOKEN_KEY, "");
    }

    public void SetWXToken(string str)
    {
        PlayerPrefs.SetString(TOKEN_KEY, str);
    }

    /// <summary>
    /// 清除本地CL的Token
    /// </summary>
    public void ClearWXToken()
    {
        // The key is overwritten with an empty string rather than deleted, and GetWXToken reads
        // that as no token.
        SetWXToken("");
    }

    /// <summary>
    /// 游戏数据管理
    /// </summary>
    public void GameDataHandle()
    {
        //如果本地有注册 后端信息 直接使用本地数据
        if (GetGameData().isLocalData)
            return;
        // Cached local data takes priority. Otherwise GetGameData has already created an empty
        // GameData, which the server JSON replaces when present and which is kept when that JSON
        // is empty.
        if(!string.IsNullOrEmpty(loginData.user.gameData))
        {
            gameData = JsonMapper.ToObject<GameData>(loginData.user.gameData);
        }
    }

    /// <summary>
    /// 客户端登录数据管理
    /// </summary>
    public void WXLoginHandle()
    {
        
    }
    #region 玩家数据
    /// <summary>
    /// 获取游戏数据，可能来自本地数据 或从服务器拉取的数据
    /// </summary>
    /// <returns></returns>
    public GameData GetGameData()
    {
        // Data read from PlayerPrefs is marked isLocalData, so GameDataHandle keeps it over the
        // server copy; an empty stored string gives a new GameData.
        if (gameData == null)
        {
            if (!string.IsNullOrEmpty( PlayerPrefs.GetString(PLAYER_GAME_DATA_KEY, "")))
            {
                gameData =JsonMapper.ToObject<GameData>(PlayerPrefs.GetString(PLAYER_GAME_DATA_KEY));
                gameData.isLocalData = true;
            }
            else
            {
                gameData = new GameData();
            }
        }

        return gameData;
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public void ClearData()
    {
        // Storing an empty string makes the next GetGameData build fresh data; the token is
        // cleared as well.
        gameData = null;
        PlayerPrefs.SetString(PLAYER_GAME_DATA_KEY, "");
        ClearWXToken();
    }

    /// <summary>
    /// 保存用户数据
    /// </summary>
    public void SaveGameData()
    {
        // The exit message with the game data goes to the server only when logged in; the local
        // copy is written whenever data exists.
        if (loginState == LoginState.HaveLogin &&gameData != null) 
        {
            Debug.Log("保存游戏数据");
            //保存游戏数据
            new CGExit(GetGameData()).SendMessage(5000);
        }
        if (gameData != null)
            PlayerPrefs.SetString(PLAYER_GAME_DATA_KEY, JsonMapper.ToJson(gameData));
    }

    public void SaveLoginData()
    {
        PlayerPrefs.SetString(PLAYER_LOGIN_DATA_KEY, JsonMapper.ToJson( loginData));
    }

    private void OnDestroy()
    {
        // A duplicate destroyed in Awake has no game data, so this call writes nothing for it.
        SaveGameData();
    }
    #endregion
    #endregion

    #region 登录信息模块

    #region 玩家数据

    /// <summary>
    /// 获取游戏数据，可能来自本地数据 或从服务器拉取的数据 
    /// </summary>
    /// <returns></returns>
    public GCLogin GetLoginData()
    {
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(PLAYER_LOGIN_DATA_KEY, "")))
            return new GCLogin();
        return JsonMapper.ToObject<GCLogin>(PlayerPrefs.GetString(PLAYER_LOGIN_DATA_KEY));
    }

    #endregion

    #endregion

    [SerializeField] private List<Sprite> rankNumImg;

    public Sprite GetRankNumImg(int id)
    {
        return rankNumImg[id];
    }

    [SerializeField] private List<Sprite> wxIconList;

    public Sprite GetWXIcon(int id)
    {
        if (id < wxIconList.Count)
        {
            return wxIconList[id];
        }
        else
        {
            // Ids past the end of the list give a random icon; Range excludes its upper bound, so
            // with 5 icons an id of 7 yields one of indices 0–4.
            return wxIconList[UnityEngine.Random.Range(0, wxIconList.Count)];
        }
    }

    #region 绑定微信
    
    /// <summary>
    /// These are kept in fields because the WeChat result arrives later in a callback; a second
    /// BindVX call replaces the pair.
    /// </summary>
    private Action bindVXSuccessCallBack;
    private Action bindVXfailCallBack;
    /// <summary>
    /// 绑定微信登录
    /// </summary>
    public void BindVX(Action successCallBack, Action failCallBack)
    {
        bindVXfailCallBack = failCallBack;
        bindVXSuccessCallBack = successCallBack;
        if (!WeChatComponent.Instance.IsWechatInstalled())
        {
            TipsManager.Instance.ShowTips("请先安装微信");
            bindVXfailCallBack?.Invoke();
            return;
        }
        WeChatComponent.Instance.WeChatLogon("jalrorio", OnWeChatBindCallBackHandle);
    }
    #endregion

    private void OnWeChatBindCallBackHandle(string result)
    {
        // Only the two refusal messages count as failure; any other result is sent to the server
        // as the authorisation result.
        if (result != "用户拒绝授权" && result != "用户取消授权")
        {
            Debug.Log("微信登录,用户已授权:" + result);
            new CGBindWX(result).SendMessage(5000).AddMessageEvent(data =>
            {
                var gcBindWX = data as GCBindWX;
                // A refused bind shows the server's TIP and leaves the current account unchanged.
                if (!gcBindWX.bindResult)
                {
                    TipsManager.Instance.ShowTips(gcBindWX.TIP);
                    bindVXfailCallBack?.Invoke();
                    return;
                }
                // Clearing local data first means GameDataHandle below finds no cached GameData
                // and loads the bound account's server data.
                Instance.ClearData();
                FriendDataManager.Instance.ClearData();
                Instance.loginData.user = gcBindWX.user;
                Instance.SetWXToken(gcBindWX.user.token);
                Instance.loginType = LoginType.Wechat;
                Instance.SetUUID(gcBindWX.GetDeviceInfo().deviceUDID);
                Instance.GameDataHandle();
                bindVXSuccessCallBack?.Invoke();
                // Coroutines are stopped, and scene 0 is loaded with the new account in place.
                StopAllCoroutines();
                SceneManager.LoadScene(0);
            });
        }

        if (result == "用户拒绝授权" || result == "用户取消授权")
        {
            Debug.Log("微信登录," + result);
            TipsManager.Instance.ShowTips("绑定失败");
            bindVXfailCallBack?.Invoke();
        }
    }
    /// <summary>
    /// Writes only the PlayerPrefs entry under GameUtils.CommonUtils_UDID.
    /// </summary>
    public void SetUUID(string uuid)
    {
        PlayerPrefs.SetString(GameUtils.CommonUtils_UDID,uuid);
    }
    #region 在线时长触发数据

    /// <summary>
    /// 获取最后一次时长离线提示的时间
    /// </summary>
    public DateTime GetLastOfflineTipsTime()
    {
        var timeStr = PlayerPrefs.GetString("LastOfflineTipsTime", "");
        if (string.IsNullOrEmpty(timeStr))
            return default;
        // An unset time returns default(DateTime), so the first ping that reports friend money
        // already passes the 5-minute check.
        return DateTime.Parse(timeStr);
    }

    /// <summary>
    /// 保存最后一次时长离线提示的时间
    /// </summary>
    public void SetLastOfflineTipsTime(DateTime dateTime)
    {
        PlayerPrefs.SetString("LastOfflineTipsTime", dateTime.ToString());
    }

    //  定义计时器 辅助判断时效性
    private float onlineTimeCount;
    /// <summary>
    /// Counts down in milliseconds while isStartOnlineCount is set; a 0.0166 s frame subtracts 16,
    /// because the fraction is truncated.
    /// </summary>
    public long onlineCountTimer;
    public bool isStartOnlineCount=false;
    
    #endregion

    private void Update()
    {
        if (isStartOnlineCount)
        {
            onlineCountTimer -= (long)(Time.deltaTime * 1000);
        }
        if (loginState == LoginState.HaveLogin)
        {
            onlineTimeCount += Time.deltaTime;
            // The counter is reset to 0 rather than reduced by 60, so each ping comes 60 s or
            // slightly more after the previous one.
            if (onlineTimeCount > 60)
            {
                onlineTimeCount = 0;
                //发送ping协议
                new CGPing().SendMessage(5000).AddMessageEvent(data =>
                {
                    // The reply's minutes and pending money are copied into loginData before the
                    // code decides how to announce the money.
                    var gcPing = data as GCPing;
                    //记录信息
                    instance.loginData.user.onlineMinute = gcPing.onlineMinute;
                    instance.loginData.onlineMoney = gcPing.onlineMoney;

                    if (instance.loginData.onlineMoney > 0)
                    {
                        // A popup is used when at least 5 minutes have passed since the last tip
                        // and PageManager exists; otherwise the marquee shows the amount.
                        if ((DateTime.Now - GetLastOfflineTipsTime()).TotalMinutes >= 5 && PageManager.Instance != null)
                        {
                            //弹出UI提示
                            PageManager.Instance.RefreshOnlineTips();
                        }
                        else
                        {
                            PaoMaDengManager.Instance.ShowTips("您的好友帮您赚取了" + instance.loginData.GetOnlineMoney() + "元！");
                        }
                    }

                    // Pending money is cleared after every ping reply; the tip time is set only by
                    // the notices of RefreshOnlineTips.
                    instance.loginData.onlineMoney = 0;
                });
            }
        }
        else
        {
            onlineTimeCount += Time.deltaTime;
            // While logged out, a guest login is retried every 30 s.
            if (onlineTimeCount > 30)
            {
                onlineTimeCount = 0;
                VisitLogin();
            }
        }
    }

    #region 登录相关

    /// <summary>
    /// 游客登录
    /// </summary>
    public void VisitLogin(Action successCallBack=null,Action failCallBack=null)
    {
        // Success hands the reply to SetLoginData; failure clears the stored token, calls
        // failCallBack and returns the state to NoLogin.
        new CGLoginData().SendMessage(5000).AddMessageEvent(data =>
        {
            if ((data as GCLogin).loginResult)
            {
                Instance.SetLoginData(data as GCLogin);
                successCallBack?.Invoke();
            }
            else
            {
                Instance.ClearWXToken();
                failCallBack?.Invoke();
                LoginFailHandle();
            }
        });
    }
    /// <summary>
    /// 微信建立连接
    /// </summary>
    public void WeChatLogin(Action successCallBack, Action failCallBack)
    {
        // A stored token reuses the guest login request; WeChat is only used by failing over to
        // failCallBack, also when that login fails.
        if (!string.IsNullOrEmpty(Instance.GetWXToken()))
        {
            VisitLogin(successCallBack, failCallBack);
            return;
        }
        failCallBack?.Invoke();
        
    }
    /// <summary>
    /// 微信连接成功的初始化
    /// </summary>
    /// <param name="gcwxLogin"></param>
    public void WechatLoginInit(GCWXLogin gcwxLogin,Action failCallBack=null)
    {
        // A failed WeChat login is handled the same way as a failed guest login.
        if (!gcwxLogin.loginResult)
        {
            Instance.ClearWXToken(); 
            failCallBack?.Invoke();
            
            LoginFailHandle();
            
            return;
        }

        Instance.SetLoginData(gcwxLogin);
        // SetLoginData has already stored this token; setting loginType afterwards forces WeChat,
        // even when the reply had no WeChat user info.
        Instance.SetWXToken(gcwxLogin.user.token);
        Instance.loginType = LoginType.Wechat;
    }
    
    /// <summary>
    /// 登录失败事件处理
    /// </summary>
    public void LoginFailHandle()
    {
        // Going through SetLoginState also resets loginType and stamps lastLoginTime.
        SceneDataManager.Instance.SetLoginState(LoginState.NoLogin);
    }

    #endregion
}
