using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The scripts keep static state (GameDataManager, PageController, PopupController), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh device for each test: its own save folder, online, an empty scene and newly loaded game data.</summary>
public static class Device
{
    static Device()
    {
        Environment.SetEnvironmentVariable("AWS_STUB_DYNAMODB_ROOT", NewFolder("dynamodb"));
    }

    public static string NewFolder(string name)
    {
        string path = Path.Combine(Path.GetTempPath(), "game-tests", name + "-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(path);
        return path;
    }

    public static void Fresh()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", NewFolder("device"));
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.OpenedUrls.Clear();
        EngineLoop.Reset();
        GameDataManager.SaveEnd = null;
        GameDataManager.LoadEnd = null;
        GameDataManager.ResetStoryReadEnd();
        GameDataManager.LoadData();
        GameDataManager.BootPage = PageController.ePage.MainPage;
        GameManager.InviteView = false;
        Soomla.Store.SoomlaStore.ResetForTest();
    }

    /// <summary>What the save holds now, as a new read of PlayerPrefs finds it (null if nothing was saved).</summary>
    public static GameData Saved()
    {
        string json = PlayerPrefs.GetString("game_data", "");
        return json == "" ? null : LitJson.JsonMapper.ToObject<GameData>(json);
    }

    /// <summary>As after a restart of the app: no game data in memory, so the boot loads it from the save.</summary>
    public static void Restart()
    {
        var manager = typeof(GameDataManager).GetField("s_pInstance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        typeof(GameDataManager).GetField("m_pGameData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, null);
        GameDataManager.LoadEnd = null;
    }
}

/// <summary>The CloudFront stand-in: the sample bucket served over HTTP on this machine, at the settings' CloudFrontURL.</summary>
public static class CloudFront
{
    static Process s_server;

    public static void Start()
    {
        if (s_server != null) return;
        string bucket = Path.Combine(AppContext.BaseDirectory, "bucket", "app001-assets");
        s_server = Process.Start(new ProcessStartInfo("python3", "-m http.server 8765 --bind 127.0.0.1 --directory \"" + bucket + "\"")
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        });
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { s_server.Kill(); } catch (InvalidOperationException) { } };
        using (var http = new HttpClient())
        {
            for (int i = 0; i < 100; i++)
            {
                try { http.GetAsync("http://localhost:8765/release/version.xml").Result.EnsureSuccessStatusCode(); return; }
                catch (AggregateException) { Thread.Sleep(100); }
            }
        }
        throw new InvalidOperationException("the CloudFront stand-in did not start");
    }
}
