// Stand-in for Unity's engine: Application, Screen, Handheld, QualitySettings, RenderSettings, WWW
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
        LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27,
        tvOS = 31, Switch = 32
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8,
        Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17,
        Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26,
        Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34,
        Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
        Unknown = 42, Hungarian = 18
    }

    public class Application
    {
        internal static bool s_QuitRequested;

        internal static string DataFolder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("REKT_DATA_DIR");
                return string.IsNullOrEmpty(dir) ? Directory.GetCurrentDirectory() : dir;
            }
        }

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Fixed values here: platform is always WindowsPlayer, systemLanguage always English and
        /// isEditor always false, whatever machine runs this, unlike Unity, which reports the real
        /// ones.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string persistentDataPath { get { return DataFolder; } }

        /// <summary>
        /// OpenURL only prints the address and Quit only prints and sets s_QuitRequested, unlike
        /// Unity, which opens the address and ends the player.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { Console.WriteLine("Application.Quit"); s_QuitRequested = true; }
    }

    public class Screen
    {
        internal static int s_Width = 1920, s_Height = 1080;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
    }

    public class Handheld
    {
        public static void Vibrate() { }
    }

    public sealed class QualitySettings
    {
        static int s_Level = 3;
        public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, names.Length - 1); }
        internal static void Reset() { s_Level = 3; }
    }

    public sealed class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public class WWW
    {
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
    }
}
