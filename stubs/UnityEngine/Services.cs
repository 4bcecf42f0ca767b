// Stand-in for the Unity engine: log, application paths, PlayerPrefs kept in a file, Resources, WWW, scenes,
// assets and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Error, Log = 3, Exception }

    public static class Debug
    {
        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, type);
        }
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogException(Exception exception) { Write(exception, LogType.Exception); }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string text, LogType type) { logMessageReceived?.Invoke(text, "", type); }

        /// <summary>Set by Quit: the host program ends its loop.</summary>
        public static bool quitRequested { get; internal set; }
        public static void Quit() { quitRequested = true; }
        public static bool isPlaying { get { return true; } }

        /// <summary>The shipped StreamingAssets/ folder: the nearest one above the program.</summary>
        public static string streamingAssetsPath
        {
            get
            {
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "StreamingAssets"))) return Path.Combine(dir.FullName, "StreamingAssets");
                return Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            }
        }
        public static string persistentDataPath { get { return PlayerPrefs.Folder; } }
    }

    /// <summary>Kept in PlayerPrefs.json in the folder named by the PLAYERPREFS_DIR environment variable
    /// (default: beside the program), so saved data survives a restart.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;

        internal static string Folder { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_DIR") ?? AppContext.BaseDirectory; } }
        static string FilePath { get { return Path.Combine(Folder, "PlayerPrefs.json"); } }
        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        /// <summary>Forgets what was read, so the next access reads the file again (a restart, for tests).</summary>
        public static void Reload() { store = null; }

        public static void Save()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key);
            into[key] = value;
            Save();
        }
        public static void SetInt(string key, int value) { Set(Data.ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Data.floats, key, value); }
        public static void SetString(string key, string value) { Set(Data.strings, key, value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); Save(); }
        public static void DeleteAll() { store = new Store(); Save(); }
    }

    /// <summary>The project's Resources folders are engine assets it does not hold: the host registers what it
    /// has, and anything else loads as a blank placeholder named after the path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go)
            {
                go.transform.SetParentRaw(null);
                go.isAsset = true;
            }
            assets[path] = asset;
        }
        internal static void Reset() { assets.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object found)) return found;
            string leaf = path.Split('/').Last();
            Object blank;
            if (type == typeof(GameObject) || type == typeof(Object)) blank = new GameObject(leaf);
            else if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null) return null;
            else blank = (Object)Activator.CreateInstance(type);
            blank.name = leaf;
            Register(path, blank);
            return blank;
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load<T>(path)); }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) { this.asset = asset; Finish(); }
        public Object asset { get; }
    }

    /// <summary>Reads a local file (a path or a file:// URL); done at once, a yield on it waits one frame.</summary>
    public sealed class WWW
    {
        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { bytes = new byte[0]; error = e.Message; }
        }
        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
    }

    public class Texture : Object { }
    public class RenderTexture : Texture { }
    public class Texture2D : Texture { }
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }
    public class Material : Object
    {
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetColor(string name, Color value) { values[name] = value; }
        public Color GetColor(string name) { return values.TryGetValue(name, out object v) ? (Color)v : Color.white; }
        public void SetTextureOffset(string name, Vector2 value) { values[name + "_ST"] = value; }
    }
    /// <summary>An animator controller asset. Its graph, as far as the stand-in plays it, is the host's to give:
    /// each layer's default state ("Layer.State"), and the layer and state a trigger enters.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        public readonly List<string> defaultStates = new List<string>();
        public readonly Dictionary<string, KeyValuePair<int, string>> triggers = new Dictionary<string, KeyValuePair<int, string>>();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    /// <summary>A load takes effect at the end of the frame: what is not DontDestroyOnLoad is destroyed and the
    /// named scene becomes active. Scene contents are engine scenes, not part of the project.</summary>
    public static class SceneManager
    {
        static Scene active = new Scene { name = "GameLauncher" };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }

        internal static void Activate(string name)
        {
            active = new Scene { name = name };
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
