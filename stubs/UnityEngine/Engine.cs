// Stand-in for Unity's static services: Time, Input, Application, Screen, SystemInfo, Debug (standard output),
// Resources (files under Resources/ beside the assembly, read once and kept, and the assets the host added) and
// PlayerPrefs (a file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40 }
    public enum KeyCode { UpArrow = 273, DownArrow = 274 }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Player.keysHeld.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return Player.mouseDown.Contains(button); }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Player.platform; } }
        public static string persistentDataPath { get { Directory.CreateDirectory(Player.persistentDataPath); return Player.persistentDataPath; } }
        public static void OpenURL(string url) { Debug.Log("OpenURL:" + url); Player.openedUrls.Add(url); }
        public static void Quit() { Player.quitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get { return Player.screenWidth; } }
        public static int height { get { return Player.screenHeight; } }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Player.deviceUniqueIdentifier; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message)
        {
            Player.errors.Add(message.ToString());
            Console.WriteLine("Error: " + message);
        }
        public static void LogException(Exception exception) { LogError(exception); }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
    }

    public static class Resources
    {
        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        // A prefab file becomes a GameObject asset, an empty art file a named clip, any other file a TextAsset.
        static Object FromFile(string file)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file))
            {
                case ".prefab": return PrefabReader.Read(file);
                case ".wav": return new AudioClip { name = name };
                case ".mp4": return new Video.VideoClip { name = name };
                default: return new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
            }
        }

        static object As(Object asset, Type type)
        {
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public static Object Load(string path) { return Load<Object>(path); }
        public static T Load<T>(string path) where T : Object
        {
            if (!Player.assets.TryGetValue(path, out var asset))
            {
                var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
                var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file == null) return null;
                Player.assets[path] = asset = FromFile(file);
            }
            return (T)As(asset, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Folder, path);
            if (Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir)) Load(path + "/" + Path.GetFileNameWithoutExtension(file));
            return Player.assets.Where(a => a.Key.StartsWith(path + "/")).Select(a => As(a.Value, typeof(T))).Where(o => o != null).Cast<T>().ToArray();
        }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> cache;
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (cache == null)
                    cache = File.Exists(File_) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(File_)) : new Dictionary<string, string>();
                return cache;
            }
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out var v) ? v : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(Prefs[key]) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return HasKey(key) ? float.Parse(Prefs[key], System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
        /// <summary>
        /// Each set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quit.
        /// </summary>
        public static void SetString(string key, string value) { Prefs[key] = value; Save(); }
        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
        public static void SetFloat(string key, float value) { SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void Save() { File.WriteAllText(File_, JsonSerializer.Serialize(Prefs)); }
    }
}
