// Stand-in for the Unity engine: attributes, Debug, PlayerPrefs, Application, Screen, Input, Time, KeyCode, Gizmos.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : PropertyAttribute
    {
        /// <summary>
        /// The height is ignored in this stub; Unity's SpaceAttribute keeps it in a public height
        /// field for the inspector.
        /// </summary>
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        /// <summary>
        /// The text is dropped in this stub; Unity's HeaderAttribute keeps it in a public header
        /// field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>AddComponent adds these types first when the object lacks them.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
    }

    /// <summary>Writes to the console unless EngineHost.Quiet.</summary>
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            if (!EngineHost.Quiet) Console.WriteLine(kind + (message ?? "Null"));
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }

    /// <summary>Kept in memory; Save writes them to EngineHost.PlayerPrefsPath.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => data[key] = value;
        public static void SetString(string key, string value) => data[key] = value ?? "";
        public static bool HasKey(string key) => data.ContainsKey(key);
        public static void DeleteKey(string key) => data.Remove(key);

        /// <summary>One line a key: kind (i, s), key and value, tab-separated and escaped.</summary>
        public static void Save()
        {
            var lines = data.Select(p => (p.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(p.Key)
                + "\t" + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
            File.WriteAllLines(EngineHost.PlayerPrefsPath, lines);
        }

        internal static void Load(string path)
        {
            data.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
                data[key] = p[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture) : (object)value;
            }
        }
    }

    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    /// <summary>Settable by the host; EngineHost.Reset restores the defaults (Android, not the editor).</summary>
    public static class Application
    {
        static Application() => Reset();
        public static RuntimePlatform platform { get; set; }
        public static bool isEditor { get; set; }
        public static string streamingAssetsPath { get; set; }
        public static string temporaryCachePath { get; set; }
        public static int targetFrameRate { get; set; }
        public static string loadedLevelName { get; set; }

        /// <summary>
        /// Only records the URL in EngineHost.OpenedUrls; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.OpenedUrls.Add(url);
        /// <summary>
        /// Only sets a flag for the host; Unity closes the running player.
        /// </summary>
        public static void Quit() => EngineHost.QuitRequested = true;

        internal static void Reset()
        {
            platform = RuntimePlatform.Android;
            isEditor = false;
            streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            temporaryCachePath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "engine-standin-" + Guid.NewGuid().ToString("N"), "cache")).FullName;
            targetFrameRate = -1;
            loadedLevelName = "";
        }
    }

    public static class Screen
    {
        static Screen() => Reset();
        public static int sleepTimeout { get; set; }
        /// <summary>
        /// The value is only stored here, while Unity applies it to the device's screen dimming.
        /// </summary>
        internal static void Reset() { sleepTimeout = SleepTimeout.SystemSetting; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>Keys come from EngineHost.PressKey: each holds for exactly one frame.</summary>
    public static class Input
    {
        public static bool GetKeyUp(KeyCode key) => EngineHost.keysNow.Contains(key);
    }

    /// <summary>Game time: each frame advances it by EngineHost.FrameTime.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Always equal to deltaTime here; Unity's smoothDeltaTime is smoothed over recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static int frameCount { get; private set; }

        internal static void Advance(float frameTime)
        {
            frameCount++;
            deltaTime = frameTime;
            time += deltaTime;
        }

        internal static void Reset() { time = deltaTime = 0; frameCount = 0; }
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
