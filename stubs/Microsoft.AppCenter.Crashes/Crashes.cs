// Stand-in for the analytics service's error reporting: errors are written to standard error and
// there is never a crash from an earlier session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// Error reporting.
    /// </summary>
    public class Crashes
    {
        /// <summary>
        /// Whether the previous session crashed (never, here).
        /// </summary>
        public static Task<bool> HasCrashedInLastSessionAsync()
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// The previous session's crash report (none, here).
        /// </summary>
        public static Task<ErrorReport> GetLastSessionCrashReportAsync()
        {
            return Task.FromResult<ErrorReport>(null);
        }

        /// <summary>
        /// Records a handled exception with its properties and attachments.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            Console.Error.WriteLine("[analytics] error " + exception);
            foreach (var property in properties ?? new Dictionary<string, string>())
            {
                Console.Error.WriteLine($"[analytics]   {property.Key}={property.Value}");
            }

            foreach (var attachment in (attachments ?? Array.Empty<ErrorAttachmentLog>()).Where(a => a != null))
            {
                Console.Error.WriteLine($"[analytics]   attachment {attachment.FileName} ({attachment.Text?.Length ?? 0} characters)");
            }
        }
    }
}
