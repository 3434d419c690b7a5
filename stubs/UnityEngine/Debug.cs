// Stands in for UnityEngine.Debug: prints to the console with a prefix and keeps the lines in EngineLoop.Logs; obeys unityLogger.logEnabled.

namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }

        public static ILogger unityLogger { get; } = new Logger();

        static void Write(string prefix, object message)
        {
            if (unityLogger.logEnabled) EngineLoop.Log(prefix + (message ?? "Null"));
        }

        public static void Log(object message) => Write("[Log] ", message);
        public static void LogWarning(object message) => Write("[Warning] ", message);
        public static void LogError(object message) => Write("[Error] ", message);
    }
}
