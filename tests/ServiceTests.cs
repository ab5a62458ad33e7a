/*
 * xUnit tests that drive the game through GameHost (logins, boots, game-time runs, taps) and check
 * rewarded and splash ads, event tracking, error reports, scene transitions, localised text, table
 * updates and encoded storage. Tests switch behaviour by setting fields on the shared config
 * object and check results in UI text, Java plugin calls, PlayerPrefs, files and outgoing HTTP
 * requests. Requests subscribes to .NET's diagnostic events while it lives, records each
 * HttpClient request as its URI, a space and its body, and lets tests count matches and check a
 * body's length prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using AnyThinkAds.Api;
using RenteNor;
using RenteNor.Android;
using RenteNor.Config;
using RenteNor.ad;
using RenteNor.i18n;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServiceTests
{
    /// <summary>
    /// Returns the loaded config object; tests change its fields (flags, MD5, version, URL) to
    /// steer the code under test.
    /// </summary>
    static PuzzleConfig Config()
    {
        return ConfigManager<PuzzleConfig>.Instance.GetConfig();
    }

    [Fact]
    public void RewardVideoPaysAndCountsOnServer_NotReadyTips()
    {
        GameHost.Login("svc-reward");
        bool paid = false;
        PuzzleADManager.Instance.ShowRewardVideo("svc", () => paid = true);
        Assert.True(GameHost.RunUntil(() => paid && SceneDataManager.Instance.loginData.user.totalAdCount == 1), "reward and /count/ad");
        Assert.Equal(1, GameHost.server.FindUser(u => u.deviceId == "svc-reward").totalAdCount);

        // Asked again at once: the watched ad is used up, so the tip, and a new load starts.
        paid = false;
        PuzzleADManager.Instance.ShowRewardVideo("svc", () => paid = true);
        Assert.Equal("视频还没准备好，请稍后再试", GameHost.Text("_tips"));
        // Rewarded video switched off while offline: the network tip until the fifth failure in a row.
        Config().adConfigs[0].enableReward = false;
        Application.internetReachability = NetworkReachability.NotReachable;
        for (int i = 2; i <= 5; i++)
        {
            GameHost.Run(1.5f);
            PuzzleADManager.Instance.ShowRewardVideo("svc", () => paid = true);
            Assert.Equal(i < 5 ? "连接失败，请检查您的网络" : "视频还没准备好，请尝试重启游戏", GameHost.Text("_tips"));
        }
        // One more second passes, and none of the failed asks may have paid out.
        GameHost.Run(1);
        Assert.False(paid);
    }

    [Fact]
    public void SplashOncePerLaunch_BannerNativeAndReturnAds()
    {
        // Clears the shared record of Java calls under its own lock so JavaCalls counts only calls
        // made from here on.
        lock (AndroidJavaObject.calls) AndroidJavaObject.calls.Clear();
        GameHost.Login("svc-ads");
        // First launch: no stored splash choice yet, so only the loaded config shows it.
        Assert.Equal(1, GameHost.JavaCalls("SplashAdPlugin.showSplashAd(com.unity3d.player.UnityPlayer,splash-local-1)"));
        Assert.Equal(1, GameHost.JavaCalls("TopOnNativePlugin.initSDK(com.unity3d.player.UnityPlayer,app-local-1,key-local-1,native-local-1)"));
        ATRect banner = ATBannerAd.Instance.shown["banner-local-1"];
        // Expected banner position and size, in pixels, as given to the banner ad.
        Assert.Equal((81, 1777, 918, 143), (banner.x, banner.y, banner.width, banner.height));
        AdManager.Instance.hideBanner();
        Assert.False(ATBannerAd.Instance.shown.ContainsKey("banner-local-1"));

        // Second launch: the splash stored by the first shows at start, and the config does not show it again.
        lock (AndroidJavaObject.calls) AndroidJavaObject.calls.Clear();
        GameHost.Boot(false);
        Assert.True(GameHost.RunUntil(() => SceneDataManager.Instance.isConfigLoadOver));
        GameHost.Run(1);
        Assert.Equal(1, GameHost.JavaCalls("showSplashAd"));

        // Back in the foreground: the installed listener shows the splash again; the base listener the interstitial.
        var logs = new List<string>();
        // Collects log conditions so the interstitial's show message can be found after the
        // foreground events.
        Application.logMessageReceived += (c, s, t) => logs.Add(c);
        ReenterAd.Instance.StateListener.onForeground();
        new ApplicationStateListener().onForeground();
        GameHost.Run(0.1f);
        // Two splash calls: the one from the second boot plus the one from the installed
        // foreground listener.
        Assert.Equal(2, GameHost.JavaCalls("showSplashAd"));
        Assert.Contains("Ad show:interstitial-local-1", logs);
    }

    [Fact]
    public void TrackingPostsEventOnlyWhenConfigAllows()
    {
        GameHost.Login("svc-track");
        using (var requests = new Requests())
        {
            GameHost.Tap("_rankMenuToggleItem/_toggle");
            GameHost.Tap("_mainMenuToggleItem/_toggle");
            Config().openDataTracker = true;
            GameHost.Tap("_rankMenuToggleItem/_toggle");
            Assert.True(GameHost.RunUntil(() => requests.Count("Event:") > 0, 5));
            Assert.Equal(1, requests.Count("https://event-collector.example/event"));
            Assert.Equal(1, requests.Count("Event:UIClick_level_rankMenu\nUIClick_level_rankMenu:"));
            // The tracking body must start with its own length as a two-byte prefix.
            Assert.True(requests.Framed("Event:"));
        }
    }

    [Fact]
    public void ErrorReportPostsEachNewErrorOnceWhenAllowed()
    {
        using (var requests = new Requests())
        {
            GameHost.Boot(true, "svc-error");
            UnityEngine.Debug.LogError("before config");
            Assert.True(GameHost.RunUntil(() => SceneDataManager.Instance.isConfigLoadOver));
            UnityEngine.Debug.LogError("not allowed");
            Config().openErrorReport = true;
            for (int i = 0; i < 2; i++)
            {
                System.Threading.Thread.Sleep(150);
                UnityEngine.Debug.LogError("svc boom");
            }
            // Another error with the same stack trace is a new error.
            System.Threading.Thread.Sleep(150);
            UnityEngine.Debug.LogError("svc other");
            System.Threading.Thread.Sleep(150);
            UnityEngine.Debug.LogException(new InvalidOperationException("svc bad"));
            Assert.True(GameHost.RunUntil(() => requests.Count("svc bad") > 0, 5));
            // The trailing space matches the URI followed by the separator Requests adds, so only
            // that exact endpoint counts. Subtracting the exception's report leaves the two logged
            // errors, "svc boom" and "svc other".
            Assert.Equal(2, requests.Count("https://crash-collector.example/MusicError ") - requests.Count("svc bad"));
            Assert.Equal(1, requests.Count("ErrorCondition:svc boom\n"));
            Assert.Equal(1, requests.Count("ErrorCondition:svc other\n"));
            Assert.True(requests.Framed("svc boom"));
            Assert.Equal(1, requests.Count("ErrorCondition:InvalidOperationException: svc bad\n"));
            Assert.Equal(0, requests.Count("before config") + requests.Count("not allowed"));
        }
    }

    [Fact]
    public void TransitionOpensHomeOnce_StartGameNeedsPolicy()
    {
        GameHost.Login("svc-scene");
        bool second = false;
        lock (AndroidJavaObject.calls) AndroidJavaObject.calls.Clear();
        UnityEngine.Object.FindObjectOfType<DalnoRa.Game.Scenes.LevelScene>().OnBackButton();
        PuzzleTransition.OpenScene("GameScene", 0, Color.black, () => second = true);
        GameObject overlay = GameObject.Find("loading2");
        Assert.True(overlay.activeInHierarchy);
        // Only the first icon list entry may exist during the transition.
        Assert.True(GameObject.Find("changeIconList0") != null && GameObject.Find("changeIconList1") == null);
        Assert.Equal(1, GameHost.JavaCalls("TopOnNativePlugin.hideNative()"));
        Assert.True(GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "HomeScene" && !overlay.activeInHierarchy, 5));
        Assert.False(second);

        GameHost.Tap("policyButton");
        Assert.Equal("http://www.studio.example/privacy/paopao.html", Application.lastOpenedURL);
        GameHost.Tap("startGame");
        Assert.Equal("请先同意隐私政策", GameHost.Text("_tips"));
        Program.Find<Toggle>("confirmPoricy").isOn = true;
        GameHost.Tap("startGame");
        Assert.True(GameHost.RunUntil(() => SceneManager.GetActiveScene().name == "LevelScene", 5));
    }

    [Fact]
    public void LangTextTranslatesAndSizesForItsLanguage()
    {
        GameHost.Boot(true, "svc-lang");
        var go = new GameObject("title");
        go.SetActive(false);
        var text = go.AddComponent<Text>();
        var font = text.font = new Font();
        text.text = "start_game";
        go.AddComponent<LangText>().langConfigs = new[]
        {
            new LangTextConfig { langName = "en", fontSize = 20 },
            new LangTextConfig { langName = "cn", bestFit = true, fontSize = 30, height = 80 },
        };
        go.SetActive(true);
        // The "cn" entry is applied: its translated text, font size 30, best fit and height 80.
        Assert.Equal(("开始游戏", 30, true, 80f), (text.text, text.fontSize, text.resizeTextForBestFit, go.GetComponent<RectTransform>().sizeDelta.y));
        Assert.Same(font, text.font);
        // A key with no translation comes back unchanged.
        Assert.Equal("no_such_key", Lang.Instance.translate("no_such_key"));
    }

    [Fact]
    public void ZipUpdateDownloadsNewerTables_ReadsEncodedTable()
    {
        GameHost.Boot(true, "svc-zip");
        Assert.True(GameHost.RunUntil(() => SceneDataManager.Instance.isConfigLoadOver));
        string data = Path.Combine(Application.persistentDataPath, "Excels", "data");
        // The server's day-1 sign reward is changed from 0.1 to 0.7 for this test.
        string served = Path.Combine(AppContext.BaseDirectory, "Resources", "Excels", "SignReward.txt"), table = File.ReadAllText(served);
        // Edits the served table so the downloaded copy can be told apart from the bundled one;
        // the finally block puts the original back.
        string changed = table.Replace("\"num\":0.1}", "\"num\":0.7}");
        File.WriteAllText(served, changed);
        try
        {
            bool done = false;
            ZipUpdateManager.Instance.CheckUpdate(Config(), () => done = true);
            Assert.True(GameHost.RunUntil(() => done));
            Assert.Equal("1.0.1", PlayerPrefs.GetString("ExcelVersion"));
            byte[] read = null;
            ZipUpdateManager.Instance.GetExcelFile("SignReward", b => read = b);
            Assert.True(GameHost.RunUntil(() => read != null));
            Assert.Equal(changed, Encoding.UTF8.GetString(read));
            // Same version and a matching MD5: no download, the callback comes at once.
            Config().excelMD5 = ZipUpdateManager.getFileHash(data);
            ZipUpdateManager.Instance.CheckUpdate(Config(), () => done = false);
            Assert.False(done);
            // A damaged local archive fails the MD5 check and is downloaded again.
            File.WriteAllText(data, "damaged");
            ZipUpdateManager.Instance.CheckUpdate(Config(), () => done = true);
            // done is still false right after the call, so the new download finishes later;
            // afterwards the archive matches the configured MD5 again.
            Assert.True(!done && GameHost.RunUntil(() => done));
            Assert.Equal(Config().excelMD5, ZipUpdateManager.getFileHash(data));
            // A newer version whose download fails: the archive and the stored version stay, no callback.
            Config().excelVersion = "1.0.2";
            Config().excelUpdateUrl = GameHost.server.Url + "/missing.zip";
            ZipUpdateManager.Instance.CheckUpdate(Config(), () => done = false);
            // RunUntil must time out after 5 s: the callback never ran and the archive's hash is
            // unchanged.
            Assert.False(GameHost.RunUntil(() => !done || ZipUpdateManager.getFileHash(data) != Config().excelMD5, 5));
            Assert.Equal("1.0.1", PlayerPrefs.GetString("ExcelVersion"));
        }
        finally { File.WriteAllText(served, table); }
    }

    [Fact]
    public void ObjectStorageSavesEncodedAndLoadsBack()
    {
        GameHost.Boot(true, "svc-store");
        ObjectStorage.Default.Save(new GameData { numLevel = 7, isOpenMusic = false });
        string file = Path.Combine(Application.persistentDataPath, "ObjectStorage", typeof(GameData).FullName);
        // The field name must not appear in the saved file.
        Assert.DoesNotContain("numLevel", File.ReadAllText(file));
        // A second storage on the same folder name reads the same file.
        GameData loaded = new ObjectStorage("ObjectStorage").Load<GameData>();
        Assert.Equal((7, false), (loaded.numLevel, loaded.isOpenMusic));

        // Plain JSON in the file is not in the stored encoding, so Load gives null; a missing key
        // does too.
        File.WriteAllText(file, "{\"numLevel\":8}");
        Assert.Null(ObjectStorage.Default.Load<GameData>());
        Assert.Null(ObjectStorage.Default.Load<GameData>("missing"));
    }

    /// <summary>The HTTP requests started while it lives (URL, then body, a char a byte), as .NET's HttpClient reports them.</summary>
    sealed class Requests : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>, IDisposable
    {
        /// <summary>
        /// Each entry is a request URI, a space, then the body; guarded by locking this list.
        /// </summary>
        readonly List<string> sent = new List<string>();
        readonly List<IDisposable> subscriptions = new List<IDisposable>();

        public Requests()
        {
            // Every listener, including ones created later, is reported to
            // OnNext(DiagnosticListener).
            subscriptions.Add(DiagnosticListener.AllListeners.Subscribe(this));
        }

        public int Count(string part)
        {
            // Matches anywhere in an entry, so part may hit the URI or the body.
            lock (sent) return sent.Count(s => s.Contains(part));
        }

        /// <summary>Whether the one body holding part starts with its own length as a big-endian short.</summary>
        public bool Framed(string part)
        {
            lock (sent)
            {
                // Single throws unless exactly one entry holds part.
                string body = sent.Single(s => s.Contains(part));
                // A URI has no raw spaces, so the first space is the separator and the rest is the
                // body.
                body = body.Substring(body.IndexOf(' ') + 1);
                // The first two chars are bytes in Latin-1, so for a 300-byte body they are 0x01
                // and 0x2C, and 0x01 << 8 | 0x2C is 300. The length counts the prefix itself.
                return (body[0] << 8 | body[1]) == body.Length;
            }
        }

        public void OnNext(DiagnosticListener listener)
        {
            // Only the HttpClient handler's listener is subscribed; its subscription joins the
            // list so Dispose ends it.
            if (listener.Name == "HttpHandlerDiagnosticListener") lock (sent) subscriptions.Add(listener.Subscribe(this));
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key != "System.Net.Http.HttpRequestOut.Start") return;
            // The start event's payload has a Request property, read by reflection.
            var request = (HttpRequestMessage)e.Value.GetType().GetProperty("Request").GetValue(e.Value);
            // Latin-1 maps each byte to one char, so the body keeps its byte values and length.
            // The content is read synchronously before the request is sent.
            string body = request.Content == null ? "" : Encoding.Latin1.GetString(request.Content.ReadAsByteArrayAsync().Result);
            lock (sent) sent.Add(request.RequestUri + " " + body);
        }

        public void OnError(Exception error) { }

        public void OnCompleted() { }

        public void Dispose()
        {
            // Ends the subscription to all listeners and every handler subscription, so requests
            // made afterwards are no longer recorded.
            lock (sent) subscriptions.ForEach(s => s.Dispose());
        }
    }
}
