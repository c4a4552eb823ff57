// Stand-in for the analytics service's own log.
using System;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// The service's log, written to standard error when <see cref="AppCenter.LogLevel"/> allows.
    /// </summary>
    public static class AppCenterLog
    {
        /// <summary>
        /// Writes an information line.
        /// </summary>
        public static void Info(string tag, string message)
        {
            if (AppCenter.LogLevel <= LogLevel.Info)
            {
                Console.Error.WriteLine($"[analytics] {tag}: {message}");
            }
        }
    }
}
