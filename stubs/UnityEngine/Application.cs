// Stand-in for the Unity engine (application and log): not the engine, only what the project's scripts call.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Chinese,
        English,
        French,
        German,
        Italian,
        Japanese,
        Korean,
        Portuguese,
        Russian,
        Spanish,
        Unknown
    }

    public static class Application
    {
        public static string version { get { return "1.0"; } }

        public static string absoluteURL { get { return string.Empty; } }

        public static string temporaryCachePath { get { return Path.Combine(Path.GetTempPath(), "UnityEngine", "Cache"); } }

        public static string persistentDataPath { get { return Path.Combine(Path.GetTempPath(), "UnityEngine", "Data"); } }

        /// <summary>
        /// The language of the current culture.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
                return Enum.TryParse(new CultureInfo(language).EnglishName, out SystemLanguage value) ? value : SystemLanguage.Unknown;
            }
        }

        public static int targetFrameRate { get; set; } = -1;
    }

    /// <summary>
    /// The engine's console is standard output; errors and warnings go to standard error.
    /// </summary>
    public static class Debug
    {
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(format, args); }

        public static void LogWarning(object message) { Console.Error.WriteLine(message); }

        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }
}
