// The host's part (DESIGN.md "The start"): server stand-in, scene table, frame loop, and standard
// input as the player's finger: "<name>" taps a Button/Toggle, "<InputField name> <text>" types,
// "show" lists what is on screen, "quit" ends. "a/name" picks the same-named object that has an ancestor a.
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
        new GameServerStandIn.GameServer(ServerUrl()).Start();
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
                if (line.Trim() == "quit") return;
                if (line.Trim().Length > 0) Console.WriteLine(Command(line.Trim()));
            }
            if (inputDone && stopAt == DateTime.MaxValue) stopAt = DateTime.Now.AddSeconds(3);
            Thread.Sleep(33);
        }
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
        SceneManager.AddBuildScene("LoginScene",
            "LoginSceneManager", "GameConfigManager", "SceneDataManager\nrankNumImg = 3\nwxIconList = 8",
            "PuzzleNetManager\nServerDatas = 2", "TipsManager", "RewardManager\ndaoJuSpirte = 4",
            "name = TransitionCanvas\nPuzzleTransition\nchangeIconList = 3\nloading2: CanvasGroup");
        SceneManager.AddBuildScene("LevelScene",
            "DalnoRa.Game.Scenes.LevelScene\nCanvas", "Camera", "PageManager", "MainPage", "RankPage",
            "FriendPage\npageList = 4" + Rows("BeiLvTableList/row", "TravelExplainTableItem", 5),
            "RedEnvelopeManager\ngetAD/Icon:\ncashTips/cashTipsBox:", "PaoMaDengManager");
        SceneManager.AddBuildScene("HomeScene", "DalnoRa.Game.Scenes.HomeScene");
        SceneManager.AddBuildScene("GameScene", "DalnoRa.Game.Scenes.GameScene");
    }

    // Manifest lines for n child objects that the code finds with GetComponentsInChildren.
    static string Rows(string path, string type, int n)
    {
        return string.Concat(Enumerable.Range(1, n).Select(i => "\n" + path + i + ": " + type));
    }

    /// <summary>Runs one player command on the frame thread and returns what to print.</summary>
    public static string Command(string line)
    {
        if (line == "show") return Show();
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
            Button button = Find<Button>(line);
            if (button != null)
            {
                if (!button.interactable || !button.enabled) return line + ": not interactable";
                button.onClick.Invoke();
                return "tapped " + line;
            }
            Toggle toggle = Find<Toggle>(line);
            if (toggle == null) return line + ": no active Button, Toggle or InputField of that name";
            toggle.isOn = !toggle.isOn;
            return "toggled " + line + " " + (toggle.isOn ? "on" : "off");
        }
        catch (Exception e)
        {
            return line + ": " + e.GetType().Name + ": " + e.Message;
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
                     .Concat(UnityEngine.Object.FindObjectsOfType<InputField>()))
        {
            if (!c.gameObject.activeInHierarchy) continue;
            string path = c.gameObject.name;
            for (Transform t = c.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            string what = c is Text text ? "Text \"" + text.text + "\"" : c is Toggle tg ? "Toggle " + (tg.isOn ? "on" : "off")
                : c is InputField f ? "InputField \"" + f.text + "\"" : "Button";
            items.Add(path + ": " + what);
        }
        items.Sort(StringComparer.Ordinal);
        return string.Join("\n", items);
    }
}
