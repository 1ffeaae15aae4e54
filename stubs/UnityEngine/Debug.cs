// Stand-in for the Unity engine (UnityEngine): Debug and its logger. Log and LogWarning go to stdout,
// LogError and LogException to stderr, all only while unityLogger.logEnabled.
using System;

namespace UnityEngine
{
    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message) { if (unityLogger.logEnabled) Console.Out.WriteLine(Text(message)); }
        /// <summary>
        /// Context is ignored; Unity uses it to highlight the object when the entry is clicked.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) { if (unityLogger.logEnabled) Console.Out.WriteLine("[warning] " + Text(message)); }
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) { if (unityLogger.logEnabled) Console.Error.WriteLine("[error] " + Text(message)); }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) { if (unityLogger.logEnabled) Console.Error.WriteLine("[exception] " + exception); }
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + Text(message)); }
        /// <summary>
        /// Both DrawLine overloads do nothing here, while Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        static string Text(object m) => m == null ? "Null" : m.ToString();
    }
}
