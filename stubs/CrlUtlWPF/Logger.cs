// Stand-in for the utility library's Logger: writes timed lines to the trace listeners and, once
// logging is initialised, to <name>.log in the temporary folder.
using System;
using System.Diagnostics;
using System.IO;

namespace Cyrofen.Utilities
{
    public static class Logger
    {
        private static readonly Stopwatch s_Timer = new Stopwatch();

        public static void InitializeLogging(string appName)
        {
            Trace.Listeners.Add(new TextWriterTraceListener(Path.Combine(Path.GetTempPath(), appName + ".log")));
            Trace.AutoFlush = true;
        }

        public static void Log(string message)
        {
            Trace.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + message);
        }

        /// <summary>
        /// Logs the message and starts timing until the next LogEndTime.
        /// </summary>
        public static void LogStartTime(string message)
        {
            Log(message);
            s_Timer.Restart();
        }

        /// <summary>
        /// Logs the message with the milliseconds since the last LogStartTime.
        /// </summary>
        public static void LogEndTime(string message)
        {
            Log(message + " (" + s_Timer.ElapsedMilliseconds + " ms)");
        }
    }
}
