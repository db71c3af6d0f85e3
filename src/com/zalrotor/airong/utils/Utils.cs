/*
 * The maker's logging and properties: log lines go to the engine's console and to every listener
 * (listenLog); PROPS holds the properties that the server and the platform set.
 */
using System;
using System.Collections.Generic;
using com.zalrotor.airong.utils.services;
using UnityEngine;

namespace com.zalrotor.airong.utils {
    public static class Utils {

        public static readonly Dictionary<string, object> PROPS = new Dictionary<string, object>();
        /// <summary>
        /// Stays null until set; the error methods then only write the line.
        /// </summary>
        public static Dumper dumper;

        private static readonly List<Action<string>> listeners = new List<Action<string>>();

        public static void listenLog(Action<string> listener) {
            listeners.Add(listener);
        }

        private static void write(string line) {
            Debug.Log(line);
            // Walks a copy so a listener may add another listener while a line is delivered; a
            // listener that throws stops the later ones and reaches the caller.
            foreach (var listener in listeners.ToArray()) listener(line);
        }

        public static void log(string message) => write(message);
        /// <summary>
        /// A null message prints as "null" instead of an empty line.
        /// </summary>
        public static void log(object message) => write(message?.ToString() ?? "null");
        /// <summary>
        /// Goes to logError, so the exception reaches the dumper unless report is false.
        /// </summary>
        public static void log(Exception e, bool report = true) => logError(e, report);
        public static void Log(object message) => log(message);
        public static void LogThread(object message) => log("[" + System.Threading.Thread.CurrentThread.ManagedThreadId + "] " + message);
        public static void print(string message) => write(message);
        public static void print(Func<string> message) => write(message());
        public static void logWrap(string message) => write(message);
        public static void logStackTrace() => write(Environment.StackTrace);

        public static void logWarning(string message) => write("WARNING " + message);
        public static void LogWarning(string message) => logWarning(message);

        /// <summary>Logs an error; report sends it to the dumper too, where one is set.</summary>
        public static void logError(string message, object context = null, bool report = true) {
            write("ERROR " + message + (context != null ? " " + context : ""));
            // A message carries no stack, so the stack of this logging call is taken here; fatal
            // is always false.
            if (report) dumper?.dump("error", message, Environment.StackTrace, false, null);
        }

        public static void logError(Exception e, bool report = true) {
            write("ERROR " + e);
            // Uses the exception's own stack, which is null for an exception that was never
            // thrown.
            if (report) dumper?.dump(e.GetType().Name, e.Message, e.StackTrace, false, null);
        }

        public static void assert(object value) {
            // A destroyed Unity object equals null only through UnityEngine.Object's == operator,
            // hence the cast; a failure is logged and nothing is thrown.
            if (value == null || (value is UnityEngine.Object o && o == null)) logError("assert failed");
        }

        /// <summary>
        /// Gives default(T) when the key is missing or the value is of another type, so a stored
        /// long read as int gives 0.
        /// </summary>
        public static T prop<T>(string key) => PROPS.TryGetValue(key, out var v) && v is T t ? t : default(T);
        /// <summary>
        /// A key stored with a null value gives null, as a missing key does.
        /// </summary>
        public static string asString(string key) => PROPS.TryGetValue(key, out var v) ? v?.ToString() : null;
        public static string asStringOrNull(string key) => asString(key);
        public static string asStringOrEmpty(string key) => asString(key) ?? "";

        public static event Action APP_ACTIVATE;
        public static event Action APP_DEACTIVATE;
        /// <summary>
        /// Handlers run on the caller's thread; with none subscribed nothing happens.
        /// </summary>
        public static void notifyAppActivate() => APP_ACTIVATE?.Invoke();
        public static void notifyAppDeactivate() => APP_DEACTIVATE?.Invoke();
    }
}
