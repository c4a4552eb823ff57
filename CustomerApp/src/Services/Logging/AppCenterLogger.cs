/*
 * Sends log output to App Center: messages become Analytics events and exceptions become Crashes
 * error reports. Debug and the message-only Error pass a property dictionary tagged with the
 * logger name to Log. The exception overload of Error adds caller, user and install details before
 * handing off to Report.
 */
using CustomerApp.Common.Extensions;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Concrete.Mobile.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using FreshMvvmExtended;
using CustomerApp.Common.Helpers;

namespace CustomerApp.Services.Logging
{
    public class AppCenterLogger : ILogger
    {
        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        private IPreferences _Preferences => FreshIOC.Container.Resolve<IPreferences>();

        private async Task<Guid?> InstallId()
        {
            // The install ID can be null, which the caller turns into a null property value.
            return await AppCenter.GetInstallIdAsync().ConfigureAwait(false);
        }
 
        public void Debug(string message)
        {
            var properties = new Dictionary<string, string>
            {
                { "logger", "ILogger" },
                { "message", message }
            };
            Log("Debug", properties);
        }

        public void Error(string errorMessage)
        {
            var properties = new Dictionary<string, string>
            {
                { "logger", "ILogger" },
                { "message", errorMessage }
            };
            // The event name is the literal "Error" and the text rides in the "message" property,
            // so this goes to Analytics, not Crashes.
            Log("Error", properties);
        }

        /// <summary>
        /// The caller's member name and line are filled in at the call site; the install ID is
        /// waited on synchronously, and "user" is null when no user info is stored.
        /// </summary>
        public void Error(string errorMessage, Exception ex, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0)
        {
            var properties = new Dictionary<string, string>
            {
                { "logger", "ILogger" },
                { "message", errorMessage },
                { "memberName", memberName },
                { "lineNumber", lineNumber.ToString() },
                { "user", _Preferences.UserInfo?.Email },
                { "installId", InstallId().GetAwaiter().GetResult()?.ToString() }
            };
            Report(ex, properties);
        }
     
        public void Log(string message, IDictionary<string, string> properties = null)
        {
            // Properties pass through the CheckForTruncatedMessages extension before being
            // tracked.
            var trimmedProperties = properties.CheckForTruncatedMessages();

            Analytics.TrackEvent(message, trimmedProperties);
        }

        public void Report(Exception ex, IDictionary<string, string> properties = null)
        {
            var flattenedExceptionAndStackTrace = ex.Flatten("--- exception ---", includeStackTrace: true);

            if (properties == null)
            {
                properties = new Dictionary<string, string>();
            }

            // This adds to the caller's dictionary, so one that already holds "exceptionInfo"
            // makes Add throw.
            properties.Add("exceptionInfo", flattenedExceptionAndStackTrace);

            // The flattened text is sent twice, as a property and as an attachment named by the
            // current UTC time.
            Crashes.TrackError(ex, properties,
                ErrorAttachmentLog.AttachmentWithText(flattenedExceptionAndStackTrace,
                $"error_{DateTime.UtcNow:yyyy-MM-dd_hh-mm-ss}.txt"));
        }
    }
}
