// Stand-in for the Unity engine (not available here): Application, Screen, Debug and PlayerPrefs on the console and disk
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11
    }

    public static class Application
    {
        /// <summary>
        /// Fixed at false here, unlike Unity, where isEditor is true when running inside the
        /// Editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.galaxymerge";
        public static string persistentDataPath { get; internal set; } = Path.GetFullPath("save");
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Only prints the address, unlike Unity, which opens it in the browser or a matching app.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[Application] OpenURL " + url);

        public static void Quit()
        {
            Console.WriteLine("[Application] Quit");
            EngineHost.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920, unlike Unity, which reports the real screen size.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + (message ?? "Null"));

        public static void LogError(object message) => Console.WriteLine("Error: " + (message ?? "Null"));

        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    /// <summary>
    /// Kept in PlayerPrefs.json under Application.persistentDataPath, read on first use, written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Store _store;

        private class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data =>
            _store ??= File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();

        internal static void Unload() => _store = null;

        public static bool HasKey(string key) =>
            Data.Ints.ContainsKey(key) || Data.Strings.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out var v) ? v : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Data.Ints[key] = value;
            // Writes the file on every change, unlike Unity, which holds changes in memory until
            // Save or quit.
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Data.Strings[key] = value;
            Save();
        }

        private static void Remove(string key)
        {
            Data.Ints.Remove(key);
            Data.Strings.Remove(key);
        }

        public static void DeleteAll()
        {
            _store = new Store();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }
    }
}
