// Stand-in for Unity's assets: textures, text and sound, and Resources.Load over a Resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture(string name = "blank", int width = 2, int height = 2) { m_name = name; this.width = width; this.height = height; }
        public int width { get; set; }
        public int height { get; set; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { m_name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, even for a clip that would have ended. In
        /// Unity it turns false when a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = clip is not null; }
        public void Stop() { isPlaying = false; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Func<GameObject>> s_builders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        static readonly string[] TextExt = { ".txt", ".xml", ".json", ".csv", ".bytes" };
        static readonly string[] SoundExt = { ".wav", ".ogg", ".mp3" };

        /// <summary>The Resources folder: UNITY_RESOURCES_PATH, else Resources beside the program.</summary>
        public static string Root
        {
            get { return Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>Registers a prefab the editor would hold; it is built once, as an asset, on its first load.</summary>
        public static void Register(string path, Func<GameObject> build)
        {
            s_builders[path] = build;
            s_loaded.Remove(path);
        }

        public static Object Load(string path)
        {
            lock (s_loaded)
            {
                if (s_loaded.TryGetValue(path, out var cached)) return cached;
                Object obj = null;
                if (s_builders.TryGetValue(path, out var build)) obj = EngineLoop.BuildAsset(build);
                else obj = LoadFile(path);
                if (obj is not null) s_loaded[path] = obj;
                return obj;
            }
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        /// <summary>
        /// This does nothing here, so every loaded asset stays cached in s_loaded. Unity frees
        /// assets that are no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static Object LoadFile(string path)
        {
            string basePath = Path.Combine(Root, path);
            foreach (var ext in TextExt)
                if (File.Exists(basePath + ext)) return new TextAsset(File.ReadAllText(basePath + ext)) { m_name = Path.GetFileName(path) };
            foreach (var ext in SoundExt)
                if (File.Exists(basePath + ext)) return new AudioClip(Path.GetFileName(path));
            return null;
        }
    }
}
