// Stands in for the Loggly remote-logging plug-in: writes the log line to the console instead of sending it.
using System;
using UnityEngine;

namespace plugins.Loggly
{
    public static class Loggly
    {
        public static void SendLog(LogType logType, string message, string tag) => Console.Error.WriteLine($"[Loggly {tag}] {logType}: {message}");
    }
}
