// Stand-in for Unity's platform classes: Time, Application, Screen, SystemInfo, PlayerPrefs, Input, LayerMask, Caching, Ping.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>A frame clock: each host frame adds Host.FrameDelta (scaled by timeScale for game time).</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        internal static float levelLoadTime;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Host.FrameDelta;
            deltaTime = Host.FrameDelta * timeScale;
            time += deltaTime;
            realtimeSinceStartup += unscaledDeltaTime;
        }

        internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = levelLoadTime = 0; frameCount = 0; timeScale = 1; }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { Danish = 7, Dutch = 8, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Spanish = 34, Unknown = 42 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        static string persistent, streaming;
        /// <summary>UNITY_PERSISTENT_DATA_PATH, or one temp folder kept across runs, so settings survive a restart.</summary>
        public static string persistentDataPath => persistent ?? (persistent = Folder(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Path.GetTempPath(), "unity-persistent")));
        /// <summary>UNITY_STREAMING_ASSETS_PATH, or 001_Core/StreamingAssets above the app's folder.</summary>
        public static string streamingAssetsPath => streaming ?? (streaming = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH") ?? FindUp("001_Core/StreamingAssets"));
        public static string version => "1.0";
        public static string productName => "Game";
        /// <summary>
        /// Always Android in this stub, whatever the host runs on, while Unity reports the platform
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        /// <summary>
        /// Only stored here: Time.Advance steps by Host.FrameDelta and never reads this, whereas
        /// Unity paces frames to it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Always English in this stub, while Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;

        static string Folder(string path) { Directory.CreateDirectory(path); return path; }
        internal static string FindUp(string relative)
        {
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, relative))) return Path.Combine(d.FullName, relative);
            return Path.GetFullPath(relative);
        }

        /// <summary>Raises the host's quit flag (Host.QuitRequested); PlayerPrefs are saved as on a real quit.</summary>
        public static void Quit() { PlayerPrefs.Save(); Host.QuitRequested = true; }
        /// <summary>
        /// Records and prints the URL but opens nothing, unlike Unity, which hands it to the system
        /// browser.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); Console.WriteLine("OpenURL: " + url); }

        public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public struct Resolution { public int width, height; }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }

    public static partial class Screen
    {
        /// <summary>
        /// Start at 1920 by 1080 and game code cannot set them, while in Unity they follow the real
        /// display.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    /// <summary>A fixed description of the stand-in device.</summary>
    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
        public static string operatingSystem => "Android OS (stand-in)";
        public static string processorType => "Stand-in CPU";
        public static int processorCount => Environment.ProcessorCount;
        /// <summary>
        /// A fixed 2048 here, where Unity reports the device's memory in megabytes.
        /// </summary>
        public static int systemMemorySize => 2048;
        public static string graphicsDeviceName => "Headless";
        public static string graphicsDeviceVersion => "None";
        public static int graphicsMemorySize => 0;
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
    }

    /// <summary>Key/value settings kept in memory and written to playerprefs.json under persistentDataPath on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, object> Prefs => prefs ?? (prefs = File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>());

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = (long)value;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteAll() => Prefs.Clear();
        public static void Save() { if (prefs != null) File.WriteAllText(FilePath, JsonConvert.SerializeObject(prefs)); }
        /// <summary>Forgets unsaved values, as a killed app would.</summary>
        internal static void Reload() => prefs = null;
    }

    public enum KeyCode { None = 0, C = 99, D = 100, Escape = 27, LeftShift = 304, LeftControl = 306, LeftAlt = 308, LeftCommand = 310 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class LocationService { public bool isEnabledByUser => Host.LocationEnabledByUser; }

    /// <summary>Input the host fed for the current frame (Host.PressKey, HoldKey, SetTouches).</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>(), current = new HashSet<KeyCode>();
        internal static Touch[] pendingTouches = new Touch[0];
        static Touch[] frameTouches = new Touch[0];

        public static bool GetKey(KeyCode key) => current.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        public static Touch[] touches => frameTouches.ToArray();
        public static Vector3 mousePosition { get; private set; }
        public static LocationService location { get; } = new LocationService();

        internal static void BeginFrame()
        {
            current.Clear();
            current.UnionWith(held);
            current.UnionWith(pressed);
            down.Clear();
            down.UnionWith(current.Except(previous));
            pressed.Clear();
            frameTouches = pendingTouches;
            pendingTouches = new Touch[0];
            if (frameTouches.Length > 0) mousePosition = frameTouches[0].position;
        }

        internal static void EndFrame()
        {
            previous.Clear();
            previous.UnionWith(current);
            current.Clear();
            down.Clear();
            frameTouches = new Touch[0];
        }

        internal static void Reset() { held.Clear(); pressed.Clear(); down.Clear(); previous.Clear(); current.Clear(); pendingTouches = frameTouches = new Touch[0]; mousePosition = Vector3.zero; }
    }

    /// <summary>Unity's built-in layers, plus "UI".</summary>
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] ?? "" : "";
    }

    public static class Caching
    {
        /// <summary>
        /// Clears nothing and always returns true, unlike Unity, which empties the download cache.
        /// </summary>
        public static bool ClearCache() => true;
    }

    /// <summary>Pings the UNITY_PING_ADDRESS setting (default 127.0.0.1), never the address the game names. Done at once.</summary>
    public sealed class Ping
    {
        public Ping(string address)
        {
            var target = Environment.GetEnvironmentVariable("UNITY_PING_ADDRESS") ?? "127.0.0.1";
            try
            {
                // Blocks the constructor for up to 1000 ms, where Unity's Ping runs in the
                // background and is polled through isDone.
                var reply = new System.Net.NetworkInformation.Ping().Send(target, 1000);
                time = reply.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)reply.RoundtripTime : -1;
            }
            catch (Exception)
            {
                // When the ping cannot be sent, a loopback target still reads as 0 ms; any other
                // target gives -1.
                time = System.Net.IPAddress.TryParse(target, out var ip) && System.Net.IPAddress.IsLoopback(ip) ? 0 : -1;
            }
        }
        public bool isDone => true;
        public int time { get; }
    }

    namespace Rendering
    {
        public enum GraphicsDeviceType { OpenGLES2 = 8, OpenGLES3 = 11, Null = 4, Vulkan = 21 }
    }
}
