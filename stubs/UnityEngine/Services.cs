// Stand-in for the Unity engine's static services: Debug, Time, Input, Screen, Application, SystemInfo, PlayerPrefs, Android interop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogException(Exception exception) { LogError(exception.ToString().Replace(Environment.NewLine, " | ")); }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; internal set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { timeScale = 1f; time = deltaTime = unscaledTime = unscaledDeltaTime = 0f; frameCount = 0; }
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        // Held state changes at once; GetKeyDown/GetKeyUp report the change during the next frame.
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown == held.Contains(key)) return;
            if (isDown) { held.Add(key); nextDown.Add(key); }
            else { held.Remove(key); nextUp.Add(key); }
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        internal static void BeginFrame()
        {
            HashSet<KeyCode> d = down, u = up;
            down = nextDown; up = nextUp;
            d.Clear(); u.Clear();
            nextDown = d; nextUp = u;
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); }
        internal static void Reset() { held.Clear(); nextDown.Clear(); nextUp.Clear(); EndFrame(); mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, FlashPlayer = 15, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        static bool editor = Environment.GetEnvironmentVariable("UNITY_EDITOR") == "1";

        public static bool isEditor { get { return editor; } }
        public static void SetEditor(bool value) { editor = value; }
        public static bool isPlaying { get { return true; } }
        public static string persistentDataPath { get { return PlayerPrefs.Folder; } }
        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows()) return editor ? RuntimePlatform.WindowsEditor : RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return editor ? RuntimePlatform.OSXEditor : RuntimePlatform.OSXPlayer;
                return editor ? RuntimePlatform.LinuxEditor : RuntimePlatform.LinuxPlayer;
            }
        }
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL " + url); }
        public static void Quit() { Console.WriteLine("Application.Quit"); }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return Environment.GetEnvironmentVariable("DEVICE_MODEL") ?? "Standalone PC"; } }
        public static string operatingSystem { get { return Environment.GetEnvironmentVariable("DEVICE_OS") ?? Environment.OSVersion.ToString(); } }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;
        static Dictionary<string, string> strings;

        internal static string Folder { get { return Environment.GetEnvironmentVariable("GAME_PREFS_DIR") ?? Directory.GetCurrentDirectory(); } }
        static string FilePath { get { return Path.Combine(Folder, "playerprefs.json"); } }

        static void Load()
        {
            if (ints != null) return;
            ints = new Dictionary<string, int>();
            strings = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
            {
                JsonElement e;
                if (doc.RootElement.TryGetProperty("ints", out e)) ints = JsonSerializer.Deserialize<Dictionary<string, int>>(e.GetRawText());
                if (doc.RootElement.TryGetProperty("strings", out e)) strings = JsonSerializer.Deserialize<Dictionary<string, string>>(e.GetRawText());
            }
        }

        static void Set<T>(Dictionary<string, T> into, string key, T value)
        {
            DeleteKey(key);
            into[key] = value;
        }
        static T Get<T>(Dictionary<string, T> from, string key, T defaultValue)
        {
            T v;
            return from.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Load(); Set(ints, key, value); }
        public static void SetString(string key, string value) { Load(); Set(strings, key, value); }
        public static int GetInt(string key, int defaultValue = 0) { Load(); return Get(ints, key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { Load(); return Get(strings, key, defaultValue); }
        public static void DeleteKey(string key) { Load(); ints.Remove(key); strings.Remove(key); }

        public static void Save()
        {
            Load();
            Directory.CreateDirectory(Folder);
            var all = new Dictionary<string, object> { { "ints", ints }, { "strings", strings } };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all, new JsonSerializerOptions { WriteIndented = true }));
        }

        internal static void Forget() { ints = null; strings = null; }
    }

    public class AndroidJavaClass : IDisposable
    {
        string className;
        public AndroidJavaClass(string className) { this.className = className; }
        public void CallStatic(string methodName, params object[] args)
        {
            Console.WriteLine("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")");
        }
        public void Dispose() { }
    }

    public static class AndroidJNI
    {
        static List<string> names = new List<string>();

        static IntPtr Handle(string name) { names.Add(name); return new IntPtr(names.Count); }

        public static IntPtr FindClass(string name) { return Handle(name); }
        public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return Handle(names[(int)clazz - 1] + "." + name); }
        public static string GetStaticStringField(IntPtr clazz, IntPtr fieldID)
        {
            string field = names[(int)fieldID - 1];
            Console.WriteLine("AndroidJNI.GetStaticStringField " + field);
            return field.EndsWith(".RELEASE") ? Environment.GetEnvironmentVariable("ANDROID_RELEASE") ?? "0" : "";
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, LeftCommand = 310, LeftWindows = 311, RightWindows = 312,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }
}
