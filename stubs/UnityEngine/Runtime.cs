// Stand-in for Unity's runtime services (Time, Debug, Application, SystemInfo, Screen, QualitySettings, Input, PlayerPrefs, enums, attributes), for running the game's scripts outside Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Frame = 1f / 30f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; } = Frame;
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            // deltaTime is a fixed 1/30 s times timeScale, whereas Unity measures how long the
            // last frame really took. For example, a timeScale of 0.5 gives about 0.0167 on every
            // frame.
            deltaTime = Frame * timeScale;
            time += deltaTime;
            // realtimeSinceStartup also steps by a fixed 1/30 s per frame instead of following the
            // wall clock as Unity's does. Like Unity's, it ignores timeScale.
            realtimeSinceStartup += Frame;
        }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null)
        {
            Write("", message, LogType.Log);
        }

        public static void LogWarning(object message, Object context = null)
        {
            Write("[warning] ", message, LogType.Warning);
        }

        public static void LogError(object message, Object context = null)
        {
            Write("[error] ", message, LogType.Error);
        }

        public static void LogException(Exception exception, Object context = null)
        {
            Write("[error] ", string.Join("\n", exception.ToString().Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" InvokeStub_"))), LogType.Exception);
        }

        static void Write(string prefix, object message, LogType type)
        {
            Console.WriteLine(prefix + message);
            Application.Raise(message + "", type);
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isEditor;
        public static bool isPlaying = true;
        public static int targetFrameRate = -1;
        public static int loadedLevel { get; internal set; } = -1;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Raise(string condition, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                // The stack trace argument is always empty in this stub, while Unity can pass the
                // logging call's stack trace to these handlers.
                handler(condition, "", type);
            }
        }

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("UNITY_PREFS_DIR");
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                return !string.IsNullOrEmpty(dir) ? dir : Path.Combine(string.IsNullOrEmpty(home) ? Directory.GetCurrentDirectory() : home, ".unity-standin");
            }
        }

        // The folder that holds Resources/, as Unity's Assets folder does in the editor.
        public static string dataPath
        {
            get { return Path.GetDirectoryName(Resources.root); }
        }

        public static void LoadLevel(int index)
        {
            Engine.pendingLevel = index;
        }

        public static void OpenURL(string url)
        {
            // This stub only logs the URL, whereas Unity opens it with the system's browser or
            // handler.
            Debug.Log("Application.OpenURL " + url);
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static bool fullScreen;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        internal static bool mouseHeld;

        internal static void Set(HashSet<KeyCode> held, KeyCode key, bool pressed, bool edge)
        {
            if (pressed ? held.Add(key) : held.Remove(key))
            {
                if (edge)
                {
                    (pressed ? down : up).Add(key);
                }
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// Only the left button (0) is tracked, so any other button always reads false here, while
        /// Unity also reports the right (1) and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
    }

    public enum KeyCode
    {
        None, Return, Delete, KeypadPlus, KeypadMinus,
        F2, F3, F4, F5, F6, F7, F8, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WebGLPlayer }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2 }

    public enum TextureWrapMode { Repeat, Clamp }

    public sealed class SerializeField : Attribute { }

    public sealed class HideInInspector : Attribute { }

    public sealed class ExecuteInEditMode : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class TextAreaAttribute : Attribute { }

    // The device's own id, kept outside PlayerPrefs as a phone's is: UNITY_DEVICE_ID, else one made from the machine and user names.
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
                return !string.IsNullOrEmpty(id) ? id : Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "prefs.json"); }
        }

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    data = File.Exists(loadedFrom)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(loadedFrom), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
                        : new Dictionary<string, object>();
                }
                return data;
            }
        }

        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void SetInt(string key, int value) { Data[key] = (long)value; }
        public static void SetString(string key, string value) { Data[key] = value; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Data.TryGetValue(key, out v) && v is long ? (int)(long)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }
    }
}
