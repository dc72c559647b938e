// Stand-in for UnityEngine's Debug log (engine not available here): writes to standard error and to the registered log callback.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Warning = 2, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// These give the log callback an empty stack trace, where Unity passes the calling stack.
        /// </summary>
        public static void Log(object message) { Write(message, LogType.Log, ""); }

        public static void LogWarning(object message) { Write(message, LogType.Warning, ""); }

        public static void LogError(object message) { Write(message, LogType.Error, ""); }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace ?? "");
        }

        static void Write(object message, LogType type, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text + (stackTrace == "" ? "" : "\n" + stackTrace));
            Application.logCallback?.Invoke(text, stackTrace, type);
        }
    }
}
