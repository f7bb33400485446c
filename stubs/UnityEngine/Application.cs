// Stand-in for the Unity engine (part: Application, PlayerPrefs, Debug and the inspector attributes).
// persistentDataPath is the GAME_DATA folder; PlayerPrefs are kept in PlayerPrefs.json there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Every address OpenURL was asked to open, in order.</summary>
        public static readonly List<string> openedURLs = new List<string>();
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always false in this stub, whereas Unity gives true when running in the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game_data");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// Only records the address, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); }
        /// <summary>
        /// Empty body, so nothing stops, whereas a Unity player build closes.
        /// </summary>
        public static void Quit() { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != File_)
                {
                    loadedFrom = File_;
                    values = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, string>();
                }
                return values;
            }
        }
        internal static void Reload() { values = null; }

        /// <summary>
        /// Every set or delete writes the whole file at once, whereas Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, string v) { Values[key] = v; Save(); }
        static string Get(string key) { return Values.TryGetValue(key, out var v) ? v : null; }
        public static void SetInt(string key, int v) { Set(key, v.ToString()); }
        public static void SetFloat(string key, float v) { Set(key, v.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string v) { Set(key, v); }
        public static int GetInt(string key, int def = 0) { return int.TryParse(Get(key), out var v) ? v : def; }
        public static float GetFloat(string key, float def = 0f) { return float.TryParse(Get(key), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : def; }
        public static string GetString(string key, string def = "") { return Get(key) ?? def; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllText(File_, JsonSerializer.Serialize(Values)); }
    }

    /// <summary>Unity's console: messages go to standard error.</summary>
    public static class Debug
    {
        public static void Log(object m) { Console.Error.WriteLine(m); }
        public static void LogWarning(object m) { Console.Error.WriteLine("warning: " + m); }
        public static void LogError(object m) { Console.Error.WriteLine("error: " + m); }
        public static void LogException(Exception e) { Console.Error.WriteLine("exception: " + e); }
        public static void LogFormat(string f, params object[] a) { Log(string.Format(f, a)); }
        public static void LogWarningFormat(string f, params object[] a) { LogWarning(string.Format(f, a)); }
        public static void LogErrorFormat(string f, params object[] a) { LogError(string.Format(f, a)); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type t) { m_Type0 = t; } }
}
