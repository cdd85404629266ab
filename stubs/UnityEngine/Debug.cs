// Stand-in for Unity's Debug: console logging that also raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool Echo = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";
        [ThreadStatic] static bool inHandler;

        public static void Log(object message) => Write(LogType.Log, message, "");
        public static void LogWarning(object message) => Write(LogType.Warning, message, "");
        public static void LogError(object message) => Write(LogType.Error, message, Environment.StackTrace);
        public static void LogException(Exception exception) => Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");
        /// <summary>
        /// The context is ignored here; Unity uses it to select that object in the Editor.
        /// </summary>
        public static void LogException(Exception exception, Object context) => LogException(exception);
        /// <summary>
        /// Draws nothing here; Unity's draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message?.ToString() ?? "Null";
            if (type == LogType.Error || type == LogType.Exception)
                Console.Error.WriteLine($"[{type}] {text}" + (type == LogType.Exception ? "\n" + stackTrace : ""));
            else if (Echo)
                Console.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");
            if (inHandler) return;
            inHandler = true;
            try { Application.RaiseLog(text, stackTrace, type); }
            catch (Exception e) { Console.Error.WriteLine("[Exception] in logMessageReceived: " + e); }
            finally { inHandler = false; }
        }
    }
}
