// Stands in for UnityEngine.Application: an Android player, English, its data folder named by the host.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
        PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        internal static LogCallback s_LogHandler;
        internal static string s_DataPath;
        internal static bool s_QuitRequested;

        public static event LogCallback logMessageReceived { add { s_LogHandler += value; } remove { s_LogHandler -= value; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                // Unless the host has set s_DataPath, this is a folder under the system temp path;
                // Unity returns the app's own data folder.
                if (s_DataPath == null) s_DataPath = Path.Combine(Path.GetTempPath(), "UnityEngineData");
                Directory.CreateDirectory(s_DataPath);
                return s_DataPath;
            }
        }

        /// <summary>
        /// Only prints the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL " + url); }
        /// <summary>Asks the host to quit (EngineDriver.QuitRequested).</summary>
        public static void Quit() { s_QuitRequested = true; }
    }
}
