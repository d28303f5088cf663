// Stand-in for the Unity engine: the platform (Application, Debug log, Input keys, Handheld).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13 }

    public enum SystemLanguage { Chinese, English, ChineseSimplified, ChineseTraditional }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string identifier { get { return "com.example.throwgame"; } }

        /// <summary>From LANG: zh_CN/zh_SG simplified, zh_TW/zh_HK traditional, other zh Chinese, else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").Replace('-', '_');
                if (!lang.StartsWith("zh", StringComparison.OrdinalIgnoreCase)) return SystemLanguage.English;
                string region = lang.Length >= 5 ? lang.Substring(3, 2).ToUpperInvariant() : "";
                if (region == "CN" || region == "SG") return SystemLanguage.ChineseSimplified;
                if (region == "TW" || region == "HK") return SystemLanguage.ChineseTraditional;
                return SystemLanguage.Chinese;
            }
        }

        /// <summary>The base directory of the application (where Resources/ and Scenes/ are), without a trailing slash.</summary>
        public static string dataPath { get { return EngineHost.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>PERSISTENT_DATA_PATH when set, else a folder under the home directory; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local"), "share"), identifier);
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path.TrimEnd('/', '\\');
            }
        }

        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    /// <summary>Each message prints as one line on standard output.</summary>
    public static class Debug
    {
        static void Print(object message)
        {
            string s = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine(s.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' '));
        }
        public static void Log(object message) { Print(message); }
        public static void LogWarning(object message) { Print(message); }
        public static void LogError(object message) { Print(message); }
        public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>Keys are held by the host (EngineHost.HoldKey) for one frame.</summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) { return EngineHost.KeyHeld(key); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.Out.WriteLine("Vibrate"); }
    }
}
