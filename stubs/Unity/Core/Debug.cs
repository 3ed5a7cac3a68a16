// Stand-in for Unity's Debug and logger: writes to the console (errors to stderr) and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogger
    {
        void LogWarning(string tag, object message);
    }

    /// <summary>Writes logs and warnings to stdout, errors and exceptions to stderr.</summary>
    class Logger : ILogger
    {
        public void Log(LogType logType, object message) => LogFormat(logType, "{0}", Text(message));
        public void LogWarning(string tag, object message) => Log(LogType.Warning, tag + ": " + Text(message));
        public void LogFormat(LogType logType, string format, params object[] args)
        {
            var text = string.Format(format, args);
            (logType == LogType.Log || logType == LogType.Warning ? Console.Out : Console.Error)
                .WriteLine(logType == LogType.Log ? text : logType + ": " + text);
            // Handlers get an empty stack trace for these messages; Unity passes the stack trace
            // it captured for the log call.
            Application.RaiseLog(text, "", logType);
        }
        public void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
            Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }
        static string Text(object message) => message == null ? "Null" : message is Object o && !o ? "null" : message.ToString();
    }

    public static class Debug
    {
        static readonly Logger logger = new Logger();
        public static ILogger unityLogger => logger;
        /// <summary>The stand-in runs as a release build.</summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => logger.Log(LogType.Log, message);
        public static void LogWarning(object message) => logger.Log(LogType.Warning, message);
        public static void LogError(object message) => logger.Log(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => logger.LogFormat(LogType.Log, format, args);
        public static void LogErrorFormat(string format, params object[] args) => logger.LogFormat(LogType.Error, format, args);
        public static void LogException(Exception exception) => logger.LogException(exception);
    }
}
