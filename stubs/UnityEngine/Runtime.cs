// Stand-in of the Unity engine's runtime services, written from the calls that the game makes:
// Input (set by the host), PlayerPrefs (in memory, saved to a file that the host names),
// Resources (assets registered by the host, text files read from the Resources/ folder),
// Application, Screen and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<string> s_held = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> s_down = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly HashSet<string> s_up = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        static string[] s_joysticks = new string[0];
        static Touch[] s_touches = new Touch[0];

        // host side: a key (a KeyCode name or a key name such as "space") or a button name
        public static void SetPressed(string name, bool pressed)
        {
            string key = KeyName(name);
            if (pressed && s_held.Add(key)) s_down.Add(key);
            if (!pressed && s_held.Remove(key)) s_up.Add(key);
        }
        public static void SetAxis(string axisName, float value) { s_axes[axisName] = value; }
        public static void SetJoystickNames(params string[] names) { s_joysticks = names; }
        internal static void EndFrame() { s_down.Clear(); s_up.Clear(); }

        static string KeyName(string name)
        {
            string n = name.Replace(" ", "");
            switch (n.ToLowerInvariant())
            {
                case "up": return "UpArrow";
                case "down": return "DownArrow";
                case "left": return "LeftArrow";
                case "right": return "RightArrow";
                case "enter": return "Return";
                case "esc": return "Escape";
            }
            return Enum.TryParse(n, true, out KeyCode k) ? k.ToString() : name;
        }

        public static bool GetKey(KeyCode key) { return s_held.Contains(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key.ToString()); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key.ToString()); }
        public static bool GetKey(string name) { return s_held.Contains(KeyName(name)); }
        /// <summary>
        /// An unknown button name gives false here. Unity throws an ArgumentException for a button
        /// that is not set up in its input settings.
        /// </summary>
        public static bool GetButton(string buttonName) { return s_held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return s_down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return s_up.Contains(buttonName); }
        /// <summary>
        /// An axis the host never set reads 0. Unity throws an ArgumentException for an axis name
        /// that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return s_axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static string[] GetJoystickNames() { return s_joysticks; }
        public static Touch[] touches { get { return s_touches; } }
        public static int touchCount { get { return s_touches.Length; } }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
        static string s_sFile;

        /// <summary>Host side: progress is loaded from and saved to this file.</summary>
        public static void UseFile(string path)
        {
            s_sFile = path;
            s_values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length < 3) continue;
                string value = string.Join("\t", p.Skip(2));
                switch (p[0])
                {
                    case "int": s_values[p[1]] = int.Parse(value, CultureInfo.InvariantCulture); break;
                    default: s_values[p[1]] = value.Replace("\\n", "\n"); break;
                }
            }
        }

        public static void Save()
        {
            if (s_sFile == null) return;
            File.WriteAllLines(s_sFile, s_values.Select(kv =>
                (kv.Value is int ? "int" : "string") + "\t" + kv.Key + "\t" +
                kv.Value.ToString().Replace("\n", "\\n")));
        }

        static T Get<T>(string key, T defaultValue) { return s_values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
        static void Set(string key, object value) { s_values[key] = value; }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    public class TextAsset : Object
    {
        readonly string m_sText;
        public TextAsset(string text) { m_sText = text; }
        public string text { get { return m_sText; } }
    }

    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> s_assets = new List<KeyValuePair<string, Object>>();

        /// <summary>Host side: an asset (a prefab built with Engine.BuildAsset, a sprite, a clip ...) under a Resources path.</summary>
        public static T Register<T>(string path, T asset) where T : Object
        {
            if (asset.name == "") asset.name = Path.GetFileName(path);
            s_assets.Add(new KeyValuePair<string, Object>(path, asset));
            return asset;
        }

        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            Object found = s_assets.Where(a => a.Key == path).Select(a => a.Value).FirstOrDefault();
            if (found != null) return found;
            string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null) return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
        public static Object Load(string path, Type systemTypeInstance) { return As(Load(path), systemTypeInstance); }
        public static T Load<T>(string path) where T : Object { return (T)As(Load(path), typeof(T)); }

        static Object As(Object o, Type type)
        {
            if (o == null || type.IsInstanceOfType(o)) return o;
            if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return s_assets.Where(a => a.Key.StartsWith(path.TrimEnd('/') + "/")).Select(a => a.Value).ToArray();
        }
    }

    public static class Application
    {
        /// <summary>
        /// This is always false here. Unity gives true when running inside its editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static void Quit() { Engine.QuitRequested = true; }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }

        /// <summary>The language of the machine's culture (LANG), as the player reads it from the system.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo ci = CultureInfo.CurrentUICulture;
                if (ci.Equals(CultureInfo.InvariantCulture))
                {
                    string lang = Environment.GetEnvironmentVariable("LC_ALL") ?? Environment.GetEnvironmentVariable("LANG") ?? "";
                    try { ci = new CultureInfo(lang.Split('.')[0].Replace('_', '-')); } catch (CultureNotFoundException) { }
                }
                string english = ci.Parent.Equals(CultureInfo.InvariantCulture) ? ci.EnglishName : ci.Parent.EnglishName;
                return Enum.TryParse(english.Split(' ')[0], out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain fields the host can change, starting at 1280 by 720. Unity's
        /// Screen.width and Screen.height are read-only properties that report the current window
        /// size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("[exception] " + exception); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void Break() { }
        public static void DebugBreak() { }
    }
}
