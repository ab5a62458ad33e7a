// Shared start for the tests: the server stand-in, the example's scene table, a fresh boot and frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameHost
{
    public static GameServerStandIn.GameServer server;

    /// <summary>Starts the server once, then boots a fresh game: no objects, the game's statics as at a new
    /// start, LoginScene loaded. Saved prefs are kept unless fresh is set.</summary>
    public static void Boot(bool fresh = true, string deviceId = null)
    {
        if (server == null)
        {
            server = new GameServerStandIn.GameServer(Program.ServerUrl());
            server.Start();
        }
        // As when the app quits, no reply comes back to what the teardown sends: nothing is sent during Reset,
        // and replies still in flight land in the old game before it goes.
        var net = UnityEngine.Object.FindObjectOfType<PuzzleNetManager>();
        if (net != null) net.isInit = false;
        Thread.Sleep(300);
        PlayerLoop.Reset();
        ResetStatics();
        // Replies still in flight from the last game look the dispatcher up on worker threads; made here first,
        // they find it cached instead of searching the objects while the new scene is built.
        _ = RenteNor.Singleton.SingletonMonoBehaviour<RenteNor.Thread.UnityMainThreadDispatcher>.Instance;
        if (fresh)
        {
            string data = Path.Combine(Path.GetTempPath(), "puzzle-test-" + Environment.ProcessId);
            if (Directory.Exists(data)) Directory.Delete(data, true);
            Application.SetPersistentDataPath(data);
            PlayerPrefs.DeleteAll();
        }
        if (deviceId != null) PlayerPrefs.SetString(RenteNor.Utils.GameUtils.CommonUtils_UDID, deviceId);
        SceneManager.ClearBuildScenes();
        Program.AddScenes();
        SceneManager.LoadScene(0);
    }

    /// <summary>Boots as that device, ticks the agreement, taps quickLogin and waits for the hub.</summary>
    public static void Login(string deviceId, bool fresh = true)
    {
        Boot(fresh, deviceId);
        // The guest login the game sends by itself at config load is answered before the tap, so the hub starts
        // logged in.
        Assert.True(RunUntil(() => Program.Find<Button>("quickLogin") != null && SceneDataManager.Instance.loginState == LoginState.HaveLogin), "login screen");
        Program.Find<Toggle>("agreeToggle").isOn = true;
        Assert.Equal("tapped quickLogin", Tap("quickLogin"));
        Assert.True(RunUntil(() => SceneManager.GetActiveScene().name == "LevelScene"
            && SceneDataManager.Instance.loginState == LoginState.HaveLogin && MainPage() != null), "hub after login");
        // A toast shown while the hub came up (e.g. a request sent before the login reply) would swallow the next one.
        var playing = typeof(TipsManager).GetField("_tipIsPlaying", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.True(RunUntil(() => !(bool)playing.GetValue(TipsManager.Instance)), "no toast showing");
    }

    /// <summary>A server user made before its first login, already seen today so the daily reset keeps seeded values.</summary>
    public static GameServerStandIn.UserRecord Seed(string deviceId)
    {
        if (server == null) Boot();
        var u = server.CreateUser(deviceId);
        u.lastDay = DateTime.UtcNow.AddHours(8).ToString("yyyy-MM-dd");
        return u;
    }

    /// <summary>How many calls the Android bridge has seen that contain the text.</summary>
    public static int JavaCalls(string text)
    {
        lock (AndroidJavaObject.calls) return AndroidJavaObject.calls.Count(c => c.Contains(text));
    }

    public static MainPage MainPage()
    {
        return UnityEngine.Object.FindObjectOfType<MainPage>();
    }

    /// <summary>Runs frames, sleeping a little between them so HTTP replies arrive, until done() holds.</summary>
    public static bool RunUntil(Func<bool> done, double seconds = 20)
    {
        var watch = Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < seconds)
        {
            PlayerLoop.Tick(1f / 30);
            if (done()) return true;
            Thread.Sleep(5);
        }
        return false;
    }

    /// <summary>Runs frames for the given seconds of game time.</summary>
    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30)
        {
            PlayerLoop.Tick(1f / 30);
        }
    }

    /// <summary>Waits until the toast shows that text (at once or with a reply), then lets it fade: a toast asked
    /// for while another shows is dropped.</summary>
    public static bool Toast(string text)
    {
        bool shown = RunUntil(() => Program.Find<Image>("_tipsFather") != null && Text("_tips") == text, 5);
        Run(1.5f);
        return shown;
    }

    public static string Tap(string name)
    {
        return Program.Command(name);
    }

    /// <summary>The text of the active Text object of that name (or "parent/name"), or null.</summary>
    public static string Text(string name)
    {
        return Program.Find<Text>(name)?.text;
    }

    /// <summary>The game's statics as a new process has them: cleared, then their initializers run again.</summary>
    static void ResetStatics()
    {
        var types = new HashSet<Type> { typeof(RenteNor.Config.ConfigManager<PuzzleConfig>) };
        foreach (var t in typeof(SceneDataManager).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            for (var b = t; b != null && b.Assembly == t.Assembly; b = b.BaseType)
            {
                types.Add(b);
            }
        }
        foreach (var t in types)
        {
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
            }
            if (t.TypeInitializer == null) continue;
            // TypeInitializer.Invoke does not run an initializer that has already run; a call emitted to it does.
            var init = new System.Reflection.Emit.DynamicMethod("init", null, Type.EmptyTypes, t, true);
            var il = init.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Call, t.TypeInitializer);
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            ((Action)init.CreateDelegate(typeof(Action)))();
        }
    }
}
