// Shared start for the tests: the server stand-in, the example's scene table, a fresh boot and frames.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameHost
{
    static GameServerStandIn.GameServer server;

    /// <summary>Starts the server once, then boots a fresh game: no objects, no saved prefs, LoginScene loaded.</summary>
    public static void Boot()
    {
        if (server == null)
        {
            server = new GameServerStandIn.GameServer(Program.Port());
            server.Start();
        }
        PlayerLoop.Reset();
        Application.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "puzzle-test-" + Guid.NewGuid().ToString("N")));
        PlayerPrefs.DeleteAll();
        SceneManager.ClearBuildScenes();
        Program.AddScenes();
        SceneManager.LoadScene(0);
    }

    /// <summary>Runs frames, sleeping a little between them so HTTP replies arrive, until done() holds.</summary>
    public static bool RunUntil(Func<bool> done, double seconds = 20)
    {
        var watch = Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < seconds)
        {
            PlayerLoop.Tick(1f / 30);
            if (done()) return true;
            Thread.Sleep(10);
        }
        return false;
    }

    public static string Tap(string name)
    {
        return Program.Command(name);
    }
}
