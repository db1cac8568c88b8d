// Stand-in for Unity's Application: scene loading through the host's registered scenes, the data
// path (environment variable UNITY_PERSISTENT_DATA_PATH, else a folder under the user's home), quit.
using System;
using System.IO;
using UnityEngine.Simulation;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English, Unknown }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null) cb(condition, stackTrace, type);
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always Android in this stub, whereas Unity reports the platform the player is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string bundleIdentifier { get { return "com.game.snakesandladders"; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        public static void LoadLevel(int index) { Engine.RequestScene(index); }
        public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestScene(index); }

        // The last address the game asked the system to open (a store page, a share link).
        public static string lastOpenedURL { get; private set; }
        /// <summary>
        /// Only records the address and logs it in this stub, whereas Unity hands it to the system
        /// to open.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL: " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }
}
