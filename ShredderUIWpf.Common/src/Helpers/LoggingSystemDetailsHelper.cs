/*
 * Writes the system, machine, user and runtime details as three info-level lines to a logger named
 * after this class, and writes all three again on each call.
 */
using System;
using log4net;

namespace ShredderUIWpf.Common.Helpers
{
    public static class LoggingSystemDetailsHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(LoggingSystemDetailsHelper));

        /// <summary>
        /// Writes the system and the machine the program runs on to the log.
        /// </summary>
        public static void LoggingSystemDetails()
        {
            _log.InfoFormat("OS: {0}, 64-bit OS: {1}, 64-bit process: {2}", Environment.OSVersion, Environment.Is64BitOperatingSystem, Environment.Is64BitProcess);
            _log.InfoFormat("Machine: {0}, user: {1}, processors: {2}", Environment.MachineName, Environment.UserName, Environment.ProcessorCount);
            // WorkingSet is read when this line runs, so the logged byte count reflects that
            // moment and can differ from one call to the next.
            _log.InfoFormat("CLR: {0}, working set: {1} bytes", Environment.Version, Environment.WorkingSet);
        }
    }
}
