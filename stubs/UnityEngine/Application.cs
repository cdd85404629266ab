// Stand-in for Unity's Application, Screen and SystemInfo: data paths, URLs, quit, camera permission, log events.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        static string dataRoot;
        public static string persistentDataPath
        {
            get
            {
                var p = dataRoot ?? Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "Data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static void SetPersistentDataPath(string path) => dataRoot = path;
        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
        /// <summary>
        /// A fixed value here; Unity returns the version set in Player Settings.
        /// </summary>
        public static string version => "1.0";

        public static readonly List<string> OpenedUrls = new List<string>();
        public static void OpenURL(string url)
        {
            Console.WriteLine("[OpenURL] " + url);
            OpenedUrls.Add(url);
        }

        public static bool QuitRequested;
        public static void Quit()
        {
            Console.WriteLine("[Quit]");
            QuitRequested = true;
        }

        public static bool CameraAuthorized = Environment.GetEnvironmentVariable("CAMERA_DENIED") != "1";
        /// <summary>
        /// Finishes at once and shows no prompt; whether the camera is allowed depends only on
        /// CameraAuthorized.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => new AsyncOperation(true);
        public static bool HasUserAuthorization(UserAuthorization mode) => mode != UserAuthorization.WebCam || CameraAuthorized;

        internal static void Reset()
        {
            OpenedUrls.Clear();
            QuitRequested = false;
            CameraAuthorized = Environment.GetEnvironmentVariable("CAMERA_DENIED") != "1";
            logMessageReceived = null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here with fixed defaults; in Unity these are read-only and report the actual
        /// screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Stand-in device";
    }
}
