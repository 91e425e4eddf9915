/*
 * Static front for one lazily created LogFileObject: every static member forwards to Instance, and
 * the first use of Instance builds the object. Through the ISingleonSetter interface, a caller can
 * replace the instance, because the explicit implementation swaps the Lazy for one that returns
 * the given object.
 */
using DalbeBex.Testing;
using System;

namespace DalbeBex.Diagnostic {
    public class LogFile : ISingleonSetter<LogFileObject> {
        private static Lazy<LogFileObject> _instance = new Lazy<LogFileObject>(() => { return new LogFileObject(); });
        public static LogFileObject Instance { get { return _instance.Value; } }


        public static void CreateLogFile(string pathToFolder) => Instance.CreateLogFile(pathToFolder);
        public static bool CanReport { get => Instance.CanReport; set => Instance.CanReport = value; }
        public static void Report(System.Diagnostics.TraceEventType type, int code, string text) => Instance.Report(type, code, text);
        public static void Report(System.Diagnostics.TraceEventType type, Exception exception) => Instance.Report(type, exception);
        /// <summary>
        /// Writes the message to the trace output and reports it to the log file.
        /// </summary>
        public static void WriteAndReport(System.Diagnostics.TraceEventType type, int code, string text)
        {
            // The trace line is written before the log report, so it appears even if reporting
            // fails.
            System.Diagnostics.Trace.WriteLine($"{type}: {text}");
            Instance.Report(type, code, text);
        }

        void ISingleonSetter<LogFileObject>.SetSingleton(LogFileObject value) => _instance = new Lazy<LogFileObject>(() => value);
    }
}
