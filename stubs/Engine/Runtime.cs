// Stand-in for UnityEngine's runtime services: Time, Input (set by the host), Screen,
// Application, Debug, PlayerPrefs (kept in a file) and SystemInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static bool sInFixed;
        static float sDelta;
        public static float time { get; private set; }
        public static float unscaledTime => time;
        /// <summary>
        /// deltaTime ignores timeScale here. It is the raw frame step given to Advance, or
        /// fixedDeltaTime during a fixed step. Unity multiplies it by timeScale.
        /// </summary>
        public static float deltaTime => sInFixed ? fixedDeltaTime : sDelta;
        public static float unscaledDeltaTime => sDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// timeScale is stored, but nothing in this stub reads it. In Unity, time and deltaTime
        /// scale by it, and 0 pauses them.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)sClock.Elapsed.TotalSeconds;
        public static float timeSinceLevelLoad => time;
        static readonly System.Diagnostics.Stopwatch sClock = System.Diagnostics.Stopwatch.StartNew();
        internal static void Advance(float dt) { sDelta = dt; time += dt; frameCount++; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323
    }

    /// <summary>Input as the host sets it: one pointer (mouse button 0, also seen as touch 0) and keys.</summary>
    public static class Input
    {
        static bool sHeld, sDown, sUp;
        static Vector2 sPosition, sLastPosition;
        static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition => sPosition;
        public static bool GetMouseButton(int b) => b == 0 && sHeld;
        public static bool GetMouseButtonDown(int b) => b == 0 && sDown;
        public static bool GetMouseButtonUp(int b) => b == 0 && sUp;
        public static bool GetKeyDown(KeyCode k) => sKeysDown.Contains(k);
        /// <summary>
        /// Keys added by Key are cleared at the end of the frame, so GetKey is true for that one
        /// frame only. In Unity it stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode k) => sKeysDown.Contains(k);
        /// <summary>
        /// GetKeyUp always gives false in this stub; Unity gives true on the frame a key is
        /// released.
        /// </summary>
        public static bool GetKeyUp(KeyCode k) => false;
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount => sHeld || sUp ? 1 : 0;
        public static Touch GetTouch(int i)
        {
            if (i != 0 || touchCount == 0) throw new ArgumentException("Index out of bounds.");
            return new Touch { position = sPosition, deltaPosition = sPosition - sLastPosition, phase = sDown ? TouchPhase.Began : sUp ? TouchPhase.Ended : sPosition == sLastPosition ? TouchPhase.Stationary : TouchPhase.Moved };
        }
        public static Touch[] touches => touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) };
        public static Vector3 acceleration { get; private set; }

        /// <summary>Host: the pointer goes down at a screen position (pixels).</summary>
        public static void Press(Vector2 screen) { sLastPosition = sPosition = screen; sHeld = true; sDown = true; }
        /// <summary>Host: the held pointer moves.</summary>
        public static void Move(Vector2 screen) { sLastPosition = sPosition; sPosition = screen; }
        /// <summary>Host: the pointer goes up.</summary>
        public static void Release() { if (!sHeld) return; sHeld = false; sUp = true; }
        /// <summary>Host: the accelerometer reads this (in g) until told otherwise.</summary>
        public static void Accelerate(Vector3 reading) => acceleration = reading;
        /// <summary>Host: a key is pressed for one frame.</summary>
        public static void Key(KeyCode k) => sKeysDown.Add(k);
        internal static void EndFrame() { sDown = false; sUp = false; sKeysDown.Clear(); sLastPosition = sPosition; }
        internal static void Reset() { sHeld = sDown = sUp = false; sKeysDown.Clear(); acceleration = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi => 96;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
        public static ScreenOrientation orientation { get; set; }
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        public static Rect safeArea => new Rect(0, 0, width, height);
        /// <summary>The screen takes the size asked for, as a player's window does.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
    public struct Resolution { public int width, height; }
    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, AutoRotation = 5 }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool isMobilePlatform => false;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => NativeDevice.platform;
        /// <summary>The app's own data folder, beside the PlayerPrefs file and apart from it, as on a device.</summary>
        public static string persistentDataPath => Directory.CreateDirectory(Path.ChangeExtension(Path.GetFullPath(EngineHost.PrefsPath), ".data")).FullName;
        public static string temporaryCachePath => Path.GetTempPath();
        public static string dataPath => Path.GetFullPath(EngineHost.ResourcesPath);
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");
        public static string version => "1.0";
        public static string unityVersion => "2018.4";
        public static string identifier => "com.main";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static event Action<string, string, LogType> logMessageReceived;
        public static event Action<string, string, LogType> logMessageReceivedThreaded;
        public static void OpenURL(string url) => EngineHost.Log("OpenURL " + url);
        public static void Quit() => EngineHost.Quit();
        internal static void Raise(string text, LogType type)
        {
            // The stack-trace argument is always empty here; Unity passes the stack trace of the
            // message.
            logMessageReceived?.Invoke(text, "", type);
            logMessageReceivedThreaded?.Invoke(text, "", type);
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static bool isDebugBuild => true;
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            EngineHost.Log(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, type);
        }
    }

    /// <summary>PlayerPrefs kept in one file (EngineHost.PrefsPath), one "key\ttype\tvalue" line each.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> sValues;
        static string sLoadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                if (sValues != null && sLoadedFrom == EngineHost.PrefsPath) return sValues;
                sLoadedFrom = EngineHost.PrefsPath;
                sValues = new Dictionary<string, string>();
                if (File.Exists(sLoadedFrom))
                    foreach (var line in File.ReadAllLines(sLoadedFrom))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) sValues[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return sValues;
            }
        }

        /// <summary>
        /// Every set rewrites the whole file at once, whereas Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void Save() => File.WriteAllLines(EngineHost.PrefsPath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static string GetString(string key, string def = "") => Values.TryGetValue(key, out var v) ? v : def;
        public static void SetString(string key, string value) => Set(key, value ?? "");
        /// <summary>
        /// Values are stored as untyped text, so a key set with SetInt reads back through GetFloat
        /// or GetString here. Unity returns the default when the stored type differs from the one
        /// asked for.
        /// </summary>
        public static int GetInt(string key, int def = 0) => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : def;
        public static void SetInt(string key, int value) => Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static float GetFloat(string key, float def = 0) => Values.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : def;
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.MachineName;
        public static string deviceModel => "Linux";
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static int systemMemorySize => 4096;
    }
}
