// Stand-in for Unity's time, input, device, application and asset APIs (Time, Input, SystemInfo,
// Screen, QualitySettings, Application, PlayerPrefs, Resources, Debug) and the yield
// instructions. The host sets the device; PlayerPrefs persist to a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float length)
        {
            unscaledDeltaTime = length;
            // Any frame length passes straight into deltaTime; Unity caps deltaTime at
            // Time.maximumDeltaTime, a third of a second by default.
            deltaTime = length * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = 0;
            frameCount = 0;
        }
    }

    /// <summary>
    /// Only three keys exist here. Unity's enum covers the whole keyboard, the mouse and joysticks.
    /// </summary>
    public enum KeyCode { Escape, A, R }

    /// <summary>The device starts held upright, facing ahead.</summary>
    public class Gyroscope
    {
        internal static readonly Quaternion Upright = Quaternion.Euler(90, 0, 0);
        public bool enabled;
        public Quaternion attitude = Upright;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static readonly Gyroscope gyro = new Gyroscope();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void Press(KeyCode key) { pending.Add(key); }

        internal static void BeginFrame()
        {
            down.UnionWith(pending);
            pending.Clear();
        }

        internal static void EndFrame() { down.Clear(); }

        internal static void Reset()
        {
            pending.Clear();
            down.Clear();
            gyro.enabled = false;
            gyro.attitude = Gyroscope.Upright;
        }
    }

    public static class SystemInfo
    {
        /// <summary>False unless the host gives the device a gyroscope.</summary>
        public static bool supportsGyroscope;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public static class QualitySettings
    {
        internal const int DefaultLevel = 3;
        static int level = DefaultLevel;
        public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isEditor { get { return false; } }
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>Set by Quit; the host reads it.</summary>
        public static bool HasQuit { get; private set; }

        public static string persistentDataPath
        {
            get { return Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "archery"); }
        }

        public static void LoadLevel(string name) { EngineHost.LoadScene(name); }
        /// <summary>
        /// The index becomes a scene name by EngineHost's rule, not by the build settings list as
        /// in Unity.
        /// </summary>
        public static void LoadLevel(int index) { EngineHost.LoadScene(index); }
        public static void Quit() { HasQuit = true; }

        internal static void Reset()
        {
            HasQuit = false;
            loadedLevelName = "";
            targetFrameRate = -1;
        }
    }

    /// <summary>Key-value settings kept in a file in persistentDataPath, read at first use.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return values;
            }
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public static int GetInt(string key, int defaultValue = 0) { string v; return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v;
            return Values.TryGetValue(key, out v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        /// <summary>
        /// Only Save writes the file. Unity also writes PlayerPrefs to disk by itself when the
        /// application quits, and Quit here does not.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        internal static void Reset() { values = null; }
    }

    /// <summary>Returns what the host registered under a path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) { assets[path] = asset; }
        public static Object Load(string path) { Object o; return assets.TryGetValue(path, out o) && o ? o : null; }
        public static Object Load(string path, Type systemTypeInstance) { Object o = Load(path); return systemTypeInstance.IsInstanceOfType(o) ? o : null; }

        internal static void Reset() { assets.Clear(); }
    }

    public static class Debug
    {
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
}
