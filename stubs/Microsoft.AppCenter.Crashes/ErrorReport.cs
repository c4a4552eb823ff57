// Stand-in for the analytics service's crash report. The device type is not named "Device", which
// would clash with the UI toolkit's Device where both namespaces are imported.
namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// A crash of an earlier session.
    /// </summary>
    public class ErrorReport
    {
        /// <summary>
        /// The crash's stack trace.
        /// </summary>
        public string StackTrace { get; set; }

        /// <summary>
        /// Details from one phone platform.
        /// </summary>
        public AndroidErrorDetails AndroidDetails { get; set; }

        /// <summary>
        /// Details from the other phone platform.
        /// </summary>
        public iOSErrorDetails iOSDetails { get; set; }

        /// <summary>
        /// The device that crashed.
        /// </summary>
        public ReportDevice Device { get; set; }
    }

    /// <summary>
    /// Crash details from one phone platform.
    /// </summary>
    public class AndroidErrorDetails
    {
        /// <summary>
        /// The thread that crashed.
        /// </summary>
        public string ThreadName { get; set; }
    }

    /// <summary>
    /// Crash details from the other phone platform.
    /// </summary>
    public class iOSErrorDetails
    {
        /// <summary>
        /// The exception's type name.
        /// </summary>
        public string ExceptionName { get; set; }

        /// <summary>
        /// The exception's message.
        /// </summary>
        public string ExceptionReason { get; set; }
    }

    /// <summary>
    /// The device a report comes from.
    /// </summary>
    public class ReportDevice
    {
        /// <summary>
        /// The device model.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// The operating system version.
        /// </summary>
        public string OsVersion { get; set; }
    }
}
