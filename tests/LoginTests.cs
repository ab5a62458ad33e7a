// Start-up, login and account: run from the start against the server stand-in.
using System.IO;
using System.Linq;
using Config;
using RenteNor.Config;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LoginTests
{
    static string ShippedConfig()
    {
        return File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Configs", "GameConfig", "GameConfig.json"));
    }

    static void WaitLoginScreen()
    {
        Assert.True(GameHost.RunUntil(() => Program.Find<Button>("quickLogin") != null && SceneDataManager.Instance.isConfigLoadOver), "login screen");
    }

    // Remote config, shipped-file fallback while the server is down, label saved, GameInit's guest login.
    [Fact]
    public void ConfigLoadsRemoteElseShippedFileThenGuestLogin()
    {
        GameHost.Boot(true, "login-1");
        Assert.True(GameHost.RunUntil(() => SceneDataManager.Instance.loginState == LoginState.HaveLogin), "guest login by GameInit");
        Assert.True(GameConfigHelper.IsRemoteConfigLoaded());
        Assert.Equal("UserA", PlayerPrefs.GetString("userLabel"));
        Assert.Equal(GameHost.server.Url, PuzzleNetManager.Instance.url);

        GameHost.server.Stop();
        try
        {
            GameHost.Boot(true, "login-1");
            Assert.True(GameHost.RunUntil(() => SceneDataManager.Instance.isConfigLoadOver), "shipped config");
            Assert.False(GameConfigHelper.IsRemoteConfigLoaded());
            Assert.False(ConfigManager<PuzzleConfig>.Instance.GetConfig().isInAudit);
        }
        finally
        {
            GameHost.server.Start();
        }
        // The remote config is retried every second; once it comes GameInit logs in.
        Assert.True(GameHost.RunUntil(() => GameConfigHelper.IsRemoteConfigLoaded() && SceneDataManager.Instance.loginState == LoginState.HaveLogin), "remote retry");
    }

    // Every table the game reads is filled from Resources/Excels.
    [Fact]
    public void TablesLoadEveryRow()
    {
        GameHost.Boot(true, "login-2");
        WaitLoginScreen();
        var tm = TemplateManager.Instance;
        Assert.Equal(Rows("ChargeLevel"), tm.GetAllData<ChargeLevelObject>().Count);
        Assert.Equal(Rows("FriendMultiple"), tm.GetAllData<FriendMultipleObject>().Count);
        Assert.Equal(Rows("SignReward"), tm.GetAllData<SignRewardObject>().Count);
        Assert.Equal(Rows("BoxReward"), tm.GetAllData<BoxRewardObject>().Count);
        Assert.Equal(Rows("OnlineReward"), tm.GetAllData<OnlineRewardObject>().Count);
    }

    static int Rows(string table)
    {
        return File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Excels", table + ".txt")).Skip(1).Count(l => l.Trim().Length > 1);
    }

    // Unticked agreement tip, progress bar, LevelScene with the server's money, token kept and reused at
    // the next start.
    [Fact]
    public void QuickLoginNeedsAgreementAndReusesToken()
    {
        GameHost.Seed("login-4").sumCash = 1.5;
        GameHost.Boot(true, "login-4");
        WaitLoginScreen();
        Program.Find<Toggle>("agreeToggle").isOn = false;
        GameHost.Tap("quickLogin");
        Assert.Equal("请先同意用户协议", GameHost.Text("_tips"));
        Assert.NotNull(Program.Find<Button>("quickLogin"));

        GameHost.Tap("agreeToggle");
        Assert.Equal("tapped quickLogin", GameHost.Tap("quickLogin"));
        Assert.Null(Program.Find<Button>("quickLogin"));
        GameHost.RunUntil(() => GameHost.Text("loginPorgressText") != null && GameHost.Text("loginPorgressText").EndsWith("%"), 2);
        Assert.Matches("^[0-9]+%$", GameHost.Text("loginPorgressText"));
        Assert.True(GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LevelScene" && GameHost.MainPage() != null
            && SceneDataManager.Instance.loginState == LoginState.HaveLogin));
        Assert.True(GameHost.RunUntil(() => GameHost.Text("playerMoney") == "1.5"), "money on screen");
        string token = GameHost.server.FindUser(u => u.deviceId == "login-4").token;
        Assert.Equal(token, SceneDataManager.Instance.GetWXToken());

        // Next start: no tap, the saved token logs the same user in.
        GameHost.Boot(false);
        Assert.True(GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LevelScene" && SceneDataManager.Instance.loginState == LoginState.HaveLogin));
        Assert.Equal(token, SceneDataManager.Instance.loginData.user.token);
        Assert.Single(GameHost.server.Users.Where(u => u.deviceId == "login-4"));
    }

    // Server maintenance opens the tips popup with the configured title and text.
    [Fact]
    public void MaintenanceShowsConfiguredTip()
    {
        GameHost.Boot(true, "login-4m");
        GameHost.server.configJson = ShippedConfig().Replace("\"isInAudit\": false,",
            "\"isInAudit\": false, \"isServerMaintenance\": true, \"maintenanceTipTitle\": \"维护\", \"maintenanceTipContent\": \"十点恢复\",");
        try
        {
            WaitLoginScreen();
        }
        finally
        {
            GameHost.server.configJson = null;
        }
        Program.Find<Toggle>("agreeToggle").isOn = true;
        LoginSceneManager.Instance.OnVisitButtonPress();
        Assert.Equal("维护", GameHost.Text("TipsPopUp(Clone)/title"));
        Assert.Equal("十点恢复", GameHost.Text("TipsPopUp(Clone)/desc"));
        GameHost.Run(1);
        Assert.Equal("LoginScene", SceneManager.GetActiveScene().name);
    }

    // The two policy buttons open their pages.
    [Fact]
    public void PolicyButtonsOpenTheirPages()
    {
        GameHost.Boot(true, "login-6");
        GameHost.Tap("yinsizhenceBtn");
        Assert.EndsWith("/puzzle_privacy.html", Application.lastOpenedURL);
        GameHost.Tap("yonghuxieyiBtn");
        Assert.EndsWith("/puzzle_user.html", Application.lastOpenedURL);
    }

    // The dropdown lists ServerDatas and a pick changes the request url.
    [Fact]
    public void ServerPickChangesUrl()
    {
        GameHost.Login("login-7");
        var net = PuzzleNetManager.Instance;
        Assert.Equal(net.ServerDatas.Select(s => s.serverId), net.ChoseServerDropdown.options.Select(o => o.text));
        net.ServerDatas[1].serverUrl = GameHost.server.Url + "/";
        net.ChoseServerDropdown.value = 1;
        Assert.Equal(GameHost.server.Url + "/", net.url);
    }

    // The WeChat button's handler as wired: no WeChat gives the tip, else it starts the login.
    [Fact]
    public void WeChatLoginNeedsWeChatThenEntersHub()
    {
        GameHost.Boot(true, "login-5");
        WaitLoginScreen();
        Program.Find<Toggle>("agreeToggle").isOn = true;
        WeChatComponent.Instance.installed = false;
        try
        {
            LoginSceneManager.Instance.OnWXLoginButtonPress();
        }
        finally
        {
            WeChatComponent.Instance.installed = true;
        }
        Assert.Equal("请先安装微信", GameHost.Text("_tips"));
        Assert.Equal("LoginScene", SceneManager.GetActiveScene().name);
        LoginSceneManager.Instance.OnWXLoginButtonPress();
        Assert.True(GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LevelScene" && GameHost.MainPage() != null
            && SceneDataManager.Instance.loginState == LoginState.HaveLogin));
        // The saved token's login is refused: the caller's failure path runs.
        bool failed = false;
        GameHost.server.refuseLogin = true;
        try
        {
            SceneDataManager.Instance.WeChatLogin(null, () => failed = true);
            Assert.True(GameHost.RunUntil(() => failed), "failure callback");
        }
        finally
        {
            GameHost.server.refuseLogin = false;
        }
    }

    static void OpenWithdraw()
    {
        Assert.Equal("tapped getCashButton", GameHost.Tap("getCashButton"));
        Assert.Equal("tapped getCashBtn", GameHost.Tap("getCashBtn"));
    }

    // Bind WeChat from the withdraw popup; a server refusal shows its TIP, a bind reloads scene 0 as the WeChat user.
    [Fact]
    public void BindWeChatKeepsNewUserAndReloads()
    {
        GameHost.Login("login-8");
        var me = GameHost.server.FindUser(u => u.deviceId == "login-8");
        me.openID = "wx_elsewhere";
        OpenWithdraw();
        Assert.Equal("tapped bingWXBtn", GameHost.Tap("bingWXBtn"));
        Assert.True(GameHost.RunUntil(() => GameHost.Text("_tips") == "已绑定其他微信"));
        Assert.Equal("LevelScene", SceneManager.GetActiveScene().name);
        // The player refuses the WeChat authorization.
        GameHost.Run(1.5f);
        WeChatComponent.Instance.refuseNext = true;
        GameHost.Tap("bingWXBtn");
        Assert.True(GameHost.RunUntil(() => GameHost.Text("_tips") == "绑定失败"));
        Assert.Null(me.wxUserInfo);

        me.openID = null;
        GameHost.Tap("bingWXBtn");
        Assert.True(GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LoginScene"), "scene 0 reloaded");
        Assert.True(GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LevelScene" && GameHost.MainPage() != null), "hub again");
        Assert.False(string.IsNullOrEmpty(SceneDataManager.Instance.loginData.user.wxUserInfo));
        Assert.Equal(me.nickname, SceneDataManager.Instance.loginData.user.nickname);
        Assert.Equal(me.token, SceneDataManager.Instance.GetWXToken());
        Assert.Equal("login-8", PlayerPrefs.GetString(RenteNor.Utils.GameUtils.CommonUtils_UDID));
    }

    // The settings popup's (hidden) log-out button saves, clears the token and returns to the login screen.
    [Fact]
    public void LogOutClearsTokenAndShowsLogin()
    {
        GameHost.Login("login-9");
        GameHost.Tap("getCashButton");
        Assert.Equal("tapped openSettingPageBtn", GameHost.Tap("openSettingPageBtn"));
        var popup = Object.FindObjectOfType<InfoSettingPopup>();
        // The reloaded scene's second SceneDataManager goes at once; it saves no game data it never had.
        var exceptions = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (c, s, t) => { if (t == LogType.Exception) exceptions.Add(c); };
        popup.GetComponentsInChildren<Button>(true).First(b => b.name == "logOutBtn").onClick.Invoke();
        Assert.True(GameHost.RunUntil(() => Program.Find<Button>("quickLogin") != null), "login screen");
        Assert.Empty(exceptions);
        Assert.Equal("", SceneDataManager.Instance.GetWXToken());
        Assert.True(GameHost.RunUntil(() => GameHost.server.FindUser(u => u.deviceId == "login-9").gameData.Length > 0), "CGExit");
    }

    // CGExit carries GameData; a fresh start with no local save takes the server copy.
    [Fact]
    public void GameDataSavedToServerAndTakenOnFreshStart()
    {
        GameHost.Login("login-10");
        Assert.Equal("toggled voiceToggle off", GameHost.Tap("voiceToggle"));
        Assert.Equal("tapped day1/getBtn", GameHost.Tap("day1/getBtn"));
        var me = GameHost.server.FindUser(u => u.deviceId == "login-10");
        Assert.True(GameHost.RunUntil(() => me.gameData.Contains("\"isOpenVoice\":false")), "CGExit with GameData");

        GameHost.Login("login-10");
        Assert.False(SceneDataManager.Instance.GetGameData().isOpenVoice);
        Assert.False(Program.Find<Toggle>("voiceToggle").isOn);
    }

    // Hub money, tabs open their pages, and out of audit the avatar opens PlayerInfoPopup.
    [Fact]
    public void HubTabsAndAvatarOutOfAudit()
    {
        GameHost.Login("login-11");
        Assert.Equal("0", GameHost.Text("playerMoney"));
        Assert.Equal("tapped playerIcon/_click", GameHost.Tap("playerIcon/_click"));
        Assert.NotNull(Object.FindObjectOfType<PlayerInfoPopup>());

        GameHost.Tap("_friendMenuToggleItem/_toggle");
        Assert.True(Object.FindObjectOfType<FriendPage>().gameObject.activeSelf);
        Assert.Null(GameObject.Find("offineLineTips"));
        GameHost.Tap("_rankMenuToggleItem/_toggle");
        Assert.Null(Object.FindObjectOfType<FriendPage>());
        Assert.True(Object.FindObjectOfType<RankPage>().gameObject.activeSelf);
    }

    // In audit the avatar is hidden, and so is the main tab.
    [Fact]
    public void AuditHidesAvatarAndMainTab()
    {
        GameHost.server.configJson = ShippedConfig().Replace("\"isInAudit\": false", "\"isInAudit\": true");
        try
        {
            GameHost.Login("login-12");
        }
        finally
        {
            GameHost.server.configJson = null;
        }
        Assert.Null(Program.Find<Button>("playerIcon/_click"));
        Assert.Null(Program.Find<Toggle>("_mainMenuToggleItem/_toggle"));
    }

    // A ping every 60 s; friend money shows as the floating notice, then within 5 minutes on the marquee.
    [Fact]
    public void PingShowsFriendEarnings()
    {
        GameHost.Boot(true, "login-22");
        var me = GameHost.server.CreateUser("login-22");
        GameHost.server.CreateUser("login-22-friend").inviterId = me.id;
        // Logged in before the hub starts, so PageManager fetches the friend list.
        Assert.True(GameHost.RunUntil(() => SceneDataManager.Instance.loginState == LoginState.HaveLogin && Program.Find<Button>("quickLogin") != null));
        Program.Find<Toggle>("agreeToggle").isOn = true;
        GameHost.Tap("quickLogin");
        Assert.True(GameHost.RunUntil(() => GameHost.MainPage() != null && FriendDataManager.Instance.GetFriendNum() == 1));

        // A ping with no friend money shows nothing and leaves the 5-minute clock as it was.
        SceneDataManager.Instance.loginData.user.onlineMinute = -1;
        GameHost.Run(61);
        Assert.True(GameHost.RunUntil(() => SceneDataManager.Instance.loginData.user.onlineMinute >= 0), "ping without money");
        me.pendingFriendMoney = 1.5;
        GameHost.Run(61);
        Assert.True(GameHost.RunUntil(() => GameHost.Text("offineLineText") == "好友给你赚了<color=#FF0000>1.50元</color>"));
        me.pendingFriendMoney = 0.7;
        // The marquee shows for 4 s only, so the next ping (within 61 s) is awaited frame by frame.
        Assert.True(GameHost.RunUntil(() => GameHost.Text("PaoMaDengManager/tips") == "您的好友帮您赚取了0.70元！", 60));
    }

    // A toast fades out after about 1.3 s, and one asked for meanwhile is dropped.
    [Fact]
    public void ToastDropsTipWhileShowing()
    {
        GameHost.Boot(true, "login-47");
        WaitLoginScreen();
        TipsManager.Instance.ShowTips("一");
        TipsManager.Instance.ShowTips("二");
        Assert.Equal("一", GameHost.Text("_tips"));
        Assert.NotNull(Program.Find<Image>("_tipsFather"));
        GameHost.Run(1.4f);
        Assert.Null(Program.Find<Image>("_tipsFather"));
        TipsManager.Instance.ShowTips("二");
        Assert.Equal("二", GameHost.Text("_tips"));
    }

    // An empty url shows a built-in icon, a served url the downloaded picture, cached.
    [Fact]
    public void AvatarBuiltInOrDownloaded()
    {
        GameHost.Login("login-48");
        var icon = Program.Find<HeadIconItem>("playerIcon");
        var image = Program.Find<Image>("playerIcon/_image");
        Assert.Same(SceneDataManager.Instance.GetWXIcon(0), image.sprite);
        string url = GameHost.server.Url + "/avatar/login-48.png";
        icon.SetUrl(url);
        Assert.True(GameHost.RunUntil(() => FriendDataManager.Instance.headIconDic.ContainsKey(url)));
        Assert.Same(FriendDataManager.Instance.headIconDic[url], image.sprite);
        Assert.Equal(2, image.sprite.texture.width);
    }

    // A money change redraws every TotalMoney listener (hub and player page).
    [Fact]
    public void MoneyEventRedrawsListeners()
    {
        GameHost.Login("login-49");
        // A listener that removes itself while called: the ones after it still redraw.
        System.Action once = null;
        once = () => EventManager.Instance.RemoveEvent(EventManager.EventType.TotalMoney, once);
        EventManager.Instance.AddEvent(EventManager.EventType.TotalMoney, once);
        GameHost.Tap("getCashButton");
        SceneDataManager.Instance.loginData.SetCurrMoney(2.5);
        Assert.Equal("2.5", GameHost.Text("playerMoney"));
        Assert.Contains("2.5", GameHost.Text("PlayerInfoPopup(Clone)/playerMoney"));
    }

    // A request before login starts a login instead; a TIPS reply becomes a toast.
    [Fact]
    public void RequestBeforeLoginLogsInAndTipsReplyToasts()
    {
        GameHost.Boot(true, "login-44");
        Assert.True(GameHost.RunUntil(() => SceneDataManager.Instance.isConfigLoadOver));
        SceneDataManager.Instance.SetLoginState(LoginState.NoLogin);
        Assert.Null(new CGPing().SendMessage().AddMessageEvent(d => { }));
        Assert.Equal("网络连接失败", GameHost.Text("_tips"));
        Assert.True(GameHost.RunUntil(() => SceneDataManager.Instance.loginState == LoginState.HaveLogin));

        GameHost.Run(1.4f);
        Assert.NotNull(new CGSignTrigger(3).SendMessage().AddMessageEvent(d => Assert.Fail("TIPS reply parsed")));
        Assert.True(GameHost.RunUntil(() => GameHost.Text("_tips") == "该天奖励暂不可领取"));
        // A reply is queued with its length.
        var buffer = new AlroZa.MessageBuffer();
        buffer.DecodeMsg(System.Text.Encoding.UTF8.GetBytes("{}"), "GCPing");
        Assert.Equal(2, buffer.GetBufferedMessage().Length);
    }
}
