// The host's part: server stand-in, scene table, frame loop, and standard
// input as the player's finger: "<name>" taps a Button/Toggle, "<InputField name> <text>" types,
// "<Dropdown name> <index>" picks, "foreground" brings the app back, "show" lists what is on screen, "quit"
// ends. "a/name" picks the same-named object that has an ancestor a.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        var server = new GameServerStandIn.GameServer(ServerUrl());
        try
        {
            server.Start();
        }
        catch (System.Net.HttpListenerException)
        {
            Console.WriteLine("The address " + server.Url + " is taken: this game uses the server stand-in already running there.");
        }
        AddScenes();
        SceneManager.LoadScene(0);
        var lines = new ConcurrentQueue<string>();
        bool ended = false;
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Enqueue(line);
            ended = true;
        }) { IsBackground = true }.Start();
        DateTime stopAt = DateTime.MaxValue;
        while (DateTime.Now < stopAt)
        {
            PlayerLoop.Tick(1f / 30);
            bool inputDone = ended;
            while (lines.TryDequeue(out string line))
            {
                if (line.Trim() == "quit") stopAt = DateTime.MinValue;
                else if (line.Trim().Length > 0 && stopAt > DateTime.Now) Console.WriteLine(Command(line));
            }
            if (inputDone && stopAt == DateTime.MaxValue) stopAt = DateTime.Now.AddSeconds(3);
            Thread.Sleep(33);
        }
        // As Unity quits: every object is destroyed (their OnDestroy saves and sends), then the requests in flight end.
        PlayerLoop.Reset();
        Thread.Sleep(1000);
    }

    /// <summary>The server's address (scheme, host and port), read from the app settings' config URL.</summary>
    public static string ServerUrl()
    {
        string configURL = RenteNor.BuildTools.Config.AppConfig.Instance.GetLocalizedConfig().configURL;
        return new Uri(configURL).GetLeftPart(UriPartial.Authority);
    }

    /// <summary>Which root components each scene holds; build index 0 is LoginScene.</summary>
    public static void AddScenes()
    {
        string server = ServerUrl();
        SceneManager.AddBuildScene("LoginScene",
            "LoginSceneManager" + In("loginProgressPanel", "loginPorgressText"), "GameConfigManager", "SceneDataManager\nrankNumImg = 3\nwxIconList = 8",
            "PuzzleNetManager\nServerDatas = 2\nPuzzleNetManager.ServerDatas.0.serverId = 正式服\nPuzzleNetManager.ServerDatas.0.serverUrl = " + server
                + "\nPuzzleNetManager.ServerDatas.1.serverId = 测试服\nPuzzleNetManager.ServerDatas.1.serverUrl = " + server,
            "TipsManager\n_tipsFather/_tips:\n_tipsFather.active = false", "RewardManager\ndaoJuSpirte = 4",
            "name = TransitionCanvas\nPuzzleTransition\nchangeIconList = 3\nloading2: CanvasGroup\nstartGame/confirmPoricy:"
                + "\nstartGame -> StartGame\nstartGame/policyButton -> OpenPolicyUrl");
        SceneManager.AddBuildScene("LevelScene",
            "DalnoRa.Game.Scenes.LevelScene\nCanvas\ncashButton -> OnCashButtonPressed\nbackButton -> OnBackButton",
            "Camera", "PageManager\noffineLineTips/offineLineText:\noffineLineTips.active = false\n_mainMenuToggleItem/_toggle.isOn = true"
                + Tabs("tabs", "_mainMenuToggleItem", "_rankMenuToggleItem", "_friendMenuToggleItem")
                + In("_mainMenuToggleItemPanel", "_rankMenuToggleItem", "_friendMenuToggleItem"),
            "MainPage\nwheelObj -> LevelScene.OpenWheelPopup" + In("boxBtnObj", "boxBtn", "boxProgressText")
                + In("onlineBtnPanel", "onlineProgressText", "onlineRightGet"),
            "RankPage\nRankPage.active = false" + Tabs("tabs", "starMenuToggleItem", "goldMenuToggleItem", "levelMenuToggleItem"),
            // The stage table's rows are found in FriendPage.Start, and the first OpenPage(0) leaves the pages as they
            // are: the rules page is active when the friend page first opens (page 0 covers it in the game).
            "FriendPage\npageList = 4\nFriendPage.active = false\npageList1.active = false\npageList2.active = false"
                + Tabs("tabs", "friend1MenuToggleItem", "friend2MenuToggleItem", "friend3MenuToggleItem")
                + In("pageList0", "openInviteRecord", "friendHeadIcon1", "friendHeadIcon2", "inviteFriendButton", "openTravelGroupRule",
                    "openTravelGroupIncomeDetail", "openGlobalExplain", "openIncomeExplain", "friendCountText", "friendTotalMoney",
                    "level1FriendMoney", "level2FriendMoney", "allFriendTodayMoney", "progressDesc", "progressMoney", "progressMoneyDesc",
                    "progressBar", "rocketTips", "MyInviteHavePage", "MyInviteNoPage")
                + In("MyInviteHavePage", "inviteManIcon", "inviteManDesc") + In("MyInviteNoPage", "openInviteInfoBtn")
                + In("pageList1", "friendListScrollRect", "friendListScrollControl", "page2BackBtn", "friend1MenuToggleItem",
                    "friend2MenuToggleItem", "friend3MenuToggleItem")
                + In("pageList2", "shouRuListScrollRect", "shouRuListScrollControl", "page3BackBtn")
                + In("pageList3", "page4BackBtn", "BeiLvTableList") + Rows("BeiLvTableList/row", "TravelExplainTableItem", 5),
            "RedEnvelopeManager\ngetAD/Icon:\ncashTips/cashTipsBox:\ngetAD -> GetADHandler\ngetCash -> GetCashHandler"
                + In("getCash", "cashNum") + In("waitOpen", "waitOpenDesc") + In("haveOpen", "currRedNum", "allRedNum", "cashBtn")
                + In("fillInfo", "nameInput", "acountInput", "phoneInput") + In("SubInfo", "acountText", "idText")
                + In("cashRecord", "recordID", "recordDate", "recordCashNum")
                + "\nwaitOpen/openButton -> OpenRedEnvelope\nwaitOpen/closeButton -> CloseRedEnvelope\nhaveOpen/closeButton -> CloseRedEnvelope"
                + "\ncashBtn -> OpenCashTips\nhaveOpen/fillInfoBtn -> ShowFillInfo\nfillInfo/subInfoBtn -> OnSubInfoHandle"
                + "\nfillInfo/closeButton -> CloseInfo\nSubInfo/closeButton -> CloseInfo\ncashRecordBtn -> OpenCashRecord"
                + "\ncashRecord/closeButton -> CloseCashRecord\ncashTips/cashTipsBox/closeButton -> CloseCashTips"
                + "\nwheelBtn -> LevelScene.OpenWheelPopup",
            "PaoMaDengManager\nobj/tips:");
        SceneManager.AddBuildScene("HomeScene", "DalnoRa.Game.Scenes.HomeScene");
        SceneManager.AddBuildScene("GameScene", "DalnoRa.Game.Scenes.GameScene");
    }

    // Manifest lines for n child objects that the code finds with GetComponentsInChildren.
    static string Rows(string path, string type, int n)
    {
        return string.Concat(Enumerable.Range(1, n).Select(i => "\n" + path + i + ": " + type));
    }

    // Manifest lines that put the objects of these fields inside the panel that the code shows and hides.
    static string In(string panel, params string[] fields)
    {
        return string.Concat(fields.Select(f => "\n" + panel + "/" + f + ":"));
    }

    // Manifest lines for a set of tabs (MenuToggleItems) whose toggles share one ToggleGroup.
    static string Tabs(string group, params string[] items)
    {
        return "\n" + group + ": ToggleGroup" + string.Concat(items.Select(i => "\n" + i + "/_toggle.group = " + group));
    }

    /// <summary>Runs one player command on the frame thread and returns what to print.</summary>
    public static string Command(string line)
    {
        line = line.TrimStart().TrimEnd('\r');
        if (line.Trim() == "show") return Show();
        try
        {
            int space = line.IndexOf(' ');
            InputField input = space > 0 ? Find<InputField>(line.Substring(0, space)) : null;
            if (input != null)
            {
                input.text = line.Substring(space + 1);
                input.onEndEdit.Invoke(input.text);
                return "typed " + line;
            }
            Dropdown dropdown = space > 0 ? Find<Dropdown>(line.Substring(0, space)) : null;
            if (dropdown != null)
            {
                dropdown.value = int.Parse(line.Substring(space + 1));
                return "picked " + line + ": " + dropdown.options[dropdown.value].text;
            }
            line = line.Trim();
            if (line == "foreground")
            {
                foreach (AndroidJavaProxy proxy in AndroidJavaObject.proxies.ToArray()) proxy.Invoke("onForeground", new object[0]);
                return "app back in the foreground";
            }
            Button button = Find<Button>(line);
            if (button != null)
            {
                if (!button.interactable || !button.enabled) return line + ": not interactable";
                button.onClick.Invoke();
                return "tapped " + line;
            }
            Toggle toggle = Find<Toggle>(line);
            if (toggle == null) return line + ": no active Button, Toggle, InputField or Dropdown of that name";
            toggle.isOn = !toggle.isOn;
            return "toggled " + line + " " + (toggle.isOn ? "on" : "off");
        }
        catch (Exception e)
        {
            // As Unity's event system does, the exception of a handler is logged.
            Debug.LogException(e);
            return line + ": " + e.GetType().Name;
        }
    }

    /// <summary>The active component on the object of that name; "a/b" also needs an ancestor named a.</summary>
    public static T Find<T>(string name) where T : Component
    {
        string[] parts = name.Split('/');
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy
            && c.gameObject.name == parts[parts.Length - 1] && HasAncestors(c.transform.parent, parts, parts.Length - 2));
    }

    static bool HasAncestors(Transform t, string[] parts, int i)
    {
        for (; i >= 0 && t != null; t = t.parent)
            if (t.name == parts[i]) i--;
        return i < 0;
    }

    static string Show()
    {
        var items = new List<string>();
        foreach (Component c in UnityEngine.Object.FindObjectsOfType<Text>().Cast<Component>()
                     .Concat(UnityEngine.Object.FindObjectsOfType<Button>()).Concat(UnityEngine.Object.FindObjectsOfType<Toggle>())
                     .Concat(UnityEngine.Object.FindObjectsOfType<InputField>()).Concat(UnityEngine.Object.FindObjectsOfType<Dropdown>()))
        {
            if (!c.gameObject.activeInHierarchy || c is Text { enabled: false }) continue;
            string path = c.gameObject.name;
            for (Transform t = c.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            string what = c is Text text ? "Text \"" + text.text + "\"" : c is Toggle tg ? "Toggle " + (tg.isOn ? "on" : "off")
                : c is InputField f ? "InputField \"" + f.text + "\"" : c is Dropdown d
                ? "Dropdown " + d.value + " [" + string.Join(", ", d.options.Select(o => o.text)) + "]" : "Button";
            items.Add(path + ": " + what);
        }
        items.Sort(StringComparer.Ordinal);
        return string.Join("\n", items);
    }
}
