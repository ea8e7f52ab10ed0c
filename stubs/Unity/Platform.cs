// Stand-in for Unity's platform services: application, network state, saved preferences, log, time, device info and immediate-mode GUI buttons.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>UNITY_PERSISTENT_DATA_PATH, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "torsato-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Settable in this stub and starts at the local network value; Unity's is read-only and
        /// reports the device's connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Records and prints the URL instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url)
        {
            lock (OpenedUrls) OpenedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>Loads the named scene at the end of the frame.</summary>
        public static void LoadLevel(string name) { EngineLoop.RequestScene(name); }
    }

    /// <summary>Kept as JSON in a file under persistentDataPath, read on each call.</summary>
    public static class PlayerPrefs
    {
        static readonly object s_lock = new object();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            lock (s_lock) return Read().TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            lock (s_lock)
            {
                var all = Read();
                all[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant(); }
        }

        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }

    /// <summary>Buttons drawn in OnGUI; one the host has pressed answers true once.</summary>
    public static class GUI
    {
        static readonly List<string> s_pressed = new List<string>();
        static readonly List<string> s_drawing = new List<string>();
        public static string[] Buttons { get; private set; } = new string[0];

        public static void Press(string text) { s_pressed.Add(text); }

        /// <summary>
        /// position is ignored and nothing is drawn, while Unity draws the button in that
        /// rectangle.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            s_drawing.Add(text);
            return s_pressed.Remove(text);
        }

        internal static void BeginFrame() { s_drawing.Clear(); }
        internal static void EndFrame() { Buttons = s_drawing.ToArray(); }
    }
}
