/*
 * Logs a stopwatch's elapsed time at Info level, with a caller label, as hours, minutes, seconds
 * and hundredths.
 */
using log4net;

namespace ShredderUIWpf.Common.Helpers
{
    using System.Diagnostics;

    public static class DebugHelper
    {
        public static void LogStopwatchMessage(ILog log, Stopwatch sw, string message)
        {
            // The fourth field is hundredths truncated from Milliseconds, so 987 ms prints as 98;
            // a null or empty message is replaced by "Stopwatch: ".
            log.Info(string.Format(@"{0}: {1:00}:{2:00}:{3:00}.{4:00}, {5}", string.IsNullOrEmpty(message)?"Stopwatch: ":message, sw.Elapsed.Hours, sw.Elapsed.Minutes, sw.Elapsed.Seconds, (int)(sw.Elapsed.Milliseconds / 10.0), sw.Elapsed));
        }
    }
}
