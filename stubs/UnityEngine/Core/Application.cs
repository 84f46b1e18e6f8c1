// Stand-in for Unity's Application: this is a desktop (Linux) player; scene loads go through PlayerLoop.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static LogCallback s_LogCallback, s_LogCallbackThreaded;
        static string s_PersistentDataPath;

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isWebPlayer { get { return false; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string absoluteURL { get { return ""; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }

        /// <summary>The folder PlayerPrefs and the game's files are kept in; the host (or a test) sets it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-" + Environment.ProcessId);
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
            set
            {
                Directory.CreateDirectory(value);
                s_PersistentDataPath = value;
                PlayerPrefs.Reload();
            }
        }

        public static string loadedLevelName { get; internal set; } = "";
        public static int loadedLevel { get { return Math.Max(0, Array.IndexOf(LevelNames, loadedLevelName)); } }
        /// <summary>Scene names in build order, for loadedLevel; the host sets them.</summary>
        public static string[] LevelNames = new string[0];

        public static void LoadLevel(string name) { PlayerLoop.RequestLevel(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return PlayerLoop.RequestLevel(name); }

        /// <summary>Calls a function of the web page that hosts a web player: there is none here.</summary>
        public static void ExternalCall(string functionName, params object[] args) { }

        /// <summary>Opens a URL in the browser: logged, not opened.</summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit()
        {
            PlayerPrefs.Save();
            PlayerLoop.QuitRequested = true;
        }

        public static void RegisterLogCallback(LogCallback handler) { s_LogCallback = handler; }
        public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LogCallbackThreaded = handler; }

        /// <summary>Hands a message to the log callbacks; one that throws is reported and the player goes on.</summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            foreach (var callback in new[] { s_LogCallback, s_LogCallbackThreaded })
            {
                try { callback?.Invoke(condition, stackTrace, type); }
                catch (Exception e) { Console.WriteLine("Exception in a log callback: " + e); }
            }
        }
    }
}
