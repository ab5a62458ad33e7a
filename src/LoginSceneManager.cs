/*
 * Drives the login screen: it wires the login buttons, decides which to show once the game starts
 * or config loads, and checks server maintenance and agreement consent. It then starts a login
 * while loading LevelScene in the background. Every button path goes through StartLogin, which
 * hides the buttons, shows the progress panel and begins the async scene load; the server login
 * itself runs through SceneDataManager. Update mirrors load progress onto the bar while showTips
 * has turned counting on, and CloseTips turns it off after a failed login.
 */
using DalnoRa.Core;
using RenteNor.Config;
using RenteNor.Singleton;
using RenteNor.Tracking;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginSceneManager : BaseScene
{

    /// <summary>
    /// Set in Awake and never created on demand, so Instance is null until the scene object has
    /// awoken.
    /// </summary>
    private static LoginSceneManager instance;
    public static LoginSceneManager Instance
    {
        get
        {
            return instance;
        }
    }



    #region UGUI组件
    [SerializeField] Image loginProgress;
    [SerializeField] Text loginPorgressText;
    [SerializeField] Button wechatLogin;
    [SerializeField] Button visitLogin;
    [SerializeField] Button quickLogin;
    [SerializeField] Toggle agreeToggle;
    [SerializeField] InputField uuidInput;
    [SerializeField] Button yonghuxieyiBtn;
    [SerializeField] Button yinsizhenceBtn;

    #endregion

    #region 变量

    AsyncOperation asyncOperation;
    bool isStartCount;
    float loginTimeCount;

    #endregion

    #region 初始化和销毁

    private void Awake()
    {
        // These two listeners open external pages in the system browser.
        yinsizhenceBtn.onClick.AddListener(() => {
            Application.OpenURL("https://game.example/misc/privacy_policy/puzzle_privacy.html");
        });


        yonghuxieyiBtn.onClick.AddListener(() => {
            Application.OpenURL("https://game.example/misc/privacy_policy/puzzle_user.html");
        });


        instance = this;
        wechatLogin.onClick.AddListener(() =>
        {
            OnWXLoginButtonPress();
        });
        visitLogin.onClick.AddListener(() =>
        {
            OnVisitButtonPress();
        });
        quickLogin.onClick.AddListener(() =>
        {
            DataTrackingManager.Instance.trackEvent("UIClick_login_startGame", new Dictionary<string, string>()
            {
                {"UIClick_login_startGame", ""}
            });
            OnQuickButtonPress();
        });
        // All login buttons and the progress panel start hidden; StartGame or OnConfigLoadHandle
        // later reveals quickLogin.
        visitLogin.gameObject.SetActive(false);
        quickLogin.gameObject.SetActive(false);
        wechatLogin.gameObject.SetActive(false);
        loginProgress.transform.parent.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        AlroZa.NetworkManager.errorHandlerAction = null;
    }

    #endregion

    #region 游戏开始入口
    public void StartGame()
    {
        // During maintenance the popup comes from CheckServerMaintence and quickLogin is revealed
        // for a retry; with no stored WeChat token it also stops at quickLogin, otherwise login
        // starts at once.
        if (CheckServerMaintence())
        {
            quickLogin.gameObject.SetActive(true);
            return;
        }

        if (string.IsNullOrEmpty(SceneDataManager.Instance.GetWXToken()))
        {
            quickLogin.gameObject.SetActive(true);
            return;
        }

        StartLogin();
    }

    public void OnConfigLoadHandle()
    {
        agreeToggle.isOn = true;
        if (string.IsNullOrEmpty(SceneDataManager.Instance.GetWXToken()))
        {
            quickLogin.gameObject.SetActive(true);
            return;
        }

        // Unlike StartGame, this starts the visitor login directly, without loading the scene or
        // showing progress.
        SceneDataManager.Instance.VisitLogin();
    }
    #endregion

    #region 开始游戏
    //检查服务器是否维护 true为维护中
    bool CheckServerMaintence()
    {
        bool isServerMaintenance = ConfigManager<PuzzleConfig>.Instance.GetConfig().isServerMaintenance;
        if (isServerMaintenance)
        {
            this.OpenPopup<TipsPopUp>("Popups/TipsPopUp", (popup) =>
            {
                popup.ShowTips(ConfigManager<PuzzleConfig>.Instance.GetConfig().maintenanceTipTitle,
                    ConfigManager<PuzzleConfig>.Instance.GetConfig().maintenanceTipContent);
            }, true);
        }
        return isServerMaintenance;
    }
    public void OnWXLoginButtonPress()
    {
        if (!LoginCheck())
        {
            return;
        }
        // A non-empty uuidInput lets this path proceed even without WeChat installed.
        if (!WeChatComponent.Instance.IsWechatInstalled() && string.IsNullOrEmpty(uuidInput.text))
        {
            TipsManager.Instance.ShowTips("请先安装微信");
            return;
        }
        SceneDataManager.Instance.loginType = LoginType.Wechat;
        StartLogin();
    }

    public void OnVisitButtonPress()
    {
        if (!LoginCheck())
        {
            return;
        }
        SceneDataManager.Instance.loginType = LoginType.Visit;
        StartLogin();
    }

    public void OnQuickButtonPress()
    {
        if (!LoginCheck())
        {
            return;
        }
        // Sets the same Visit type as OnVisitButtonPress; the two differ only in the tracking
        // event sent by the quickLogin listener.
        SceneDataManager.Instance.loginType = LoginType.Visit;
        StartLogin();
    }

    bool LoginCheck()
    {
        // Both checks always run, so during maintenance with the box unticked the player sees the
        // popup and the agreement tip together.
        bool result = !CheckServerMaintence();
        if (!agreeToggle.isOn)
        {
            TipsManager.Instance.ShowTips("请先同意用户协议");
            result = false;
        }
        return result;
    }

    void StartLogin()
    {
        // A typed uuid overrides the stored device UUID, which login requests then send as
        // deviceUDID.
        if (!string.IsNullOrEmpty(uuidInput.text))
        {
            SceneDataManager.Instance.UUID = uuidInput.text;
        }
        wechatLogin.gameObject.SetActive(false);
        visitLogin.gameObject.SetActive(false);
        quickLogin.gameObject.SetActive(false);

        showTips();

        // StartCoroutine runs LoadMainScene up to its first yield, so asyncOperation is set before
        // the next Update reads it, even though showTips came first.
        StartLoadMainScene();

        // The visitor login is started only when config has loaded and no login has begun, so no
        // second login is sent while one is in progress.
        if (SceneDataManager.Instance.isConfigLoadOver && SceneDataManager.Instance.loginState == LoginState.NoLogin)
        {
            SceneDataManager.Instance.VisitLogin();
        }
    }

    void OnWeChatLoginCallBackHandle(string result)
    {
        // Any result other than the refusal or cancel messages is treated as the WeChat auth code
        // and sent to the server; the reply goes to WechatLoginInit with LoginFailHandle as its
        // failure handler.
        if (result != "用户拒绝授权" && result != "用户取消授权")
        {
            Debug.Log("微信登录,用户已授权:" + result);
            new CGWXLoginCode(result).SendMessage().AddMessageEvent((data) =>
            {
                SceneDataManager.Instance.WechatLoginInit(data as GCWXLogin, LoginFailHandle);
            });
        }
        if (result == "用户拒绝授权" || result == "用户取消授权")
        {
            Debug.Log("微信登录," + result);
            LoginFailHandle();
        }
    }
    void OnWXLoginMessage(GCBase data)
    {
        SceneDataManager.Instance.WechatLoginInit(data as GCWXLogin, LoginFailHandle);
    }
    void LoginFailHandle()
    {
        // The progress panel is closed only while a login is still in progress.
        if (SceneDataManager.Instance.GetLoginState() == LoginState.LoginIng)
        {
            CloseTips();
        }

    }

    #endregion

    #region 跳转场景
    void StartLoadMainScene()
    {
        StartCoroutine(LoadMainScene());
    }

    IEnumerator LoadMainScene()
    {
        // The handle is kept in asyncOperation so Update can read its progress.
        asyncOperation = SceneManager.LoadSceneAsync("LevelScene");
        yield return asyncOperation.isDone;

        DataTrackingManager.Instance.trackEvent("enter_levelScene", new Dictionary<string, string>()
        {
            {"enter_levelScene", "true" }
        });
    }

    #endregion

    #region 加载界面
    void showTips()
    {
        isStartCount = true;
        loginTimeCount = 0;
        loginProgress.transform.parent.gameObject.SetActive(true);
    }

    public void CloseTips()
    {
        isStartCount = false;
        SceneDataManager.Instance.loginType = LoginType.No;
        loginProgress.transform.parent.gameObject.SetActive(false);
    }

    void Update()
    {
        if (isStartCount)
        {
            loginTimeCount += Time.deltaTime;
            loginProgress.fillAmount = asyncOperation.progress;
            // Example: progress 0.45 fills the bar to 0.45 and shows "45%".
            loginPorgressText.text = (int)(loginProgress.fillAmount * 100) + "%";
        }
    }
    #endregion
}
