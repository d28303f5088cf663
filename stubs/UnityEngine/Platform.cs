// Stand-in for the Unity engine: the platform (Application, Debug log, Input keys, Handheld).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum SystemLanguage { Chinese, English, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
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
        public static void Log(object message, Object context) { Print(message); }
        public static void LogFormat(string format, params object[] args) { Print(string.Format(format, args)); }
        public static void LogWarning(object message) { Print(message); }
        public static void LogWarning(object message, Object context) { Print(message); }
        public static void LogWarningFormat(string format, params object[] args) { Print(string.Format(format, args)); }
        public static void LogError(object message) { Print(message); }
        public static void LogError(object message, Object context) { Print(message); }
        public static void LogErrorFormat(string format, params object[] args) { Print(string.Format(format, args)); }
        public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    /// <summary>Keys are held by the host (EngineHost.HoldKey) for one frame.</summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) { return EngineHost.KeyHeld(key); }
        public static bool GetKeyDown(KeyCode key) { return EngineHost.KeyHeld(key); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Console.Out.WriteLine("Vibrate"); }
    }
}
