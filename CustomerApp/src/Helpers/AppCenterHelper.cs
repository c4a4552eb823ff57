/*
 * Starts App Center analytics and crash reporting and reports what it learns about the previous
 * session. AppCenterStart assembles the platform secret string that Init passes to
 * AppCenter.Start. Init then sets the user id and registers three continuations: one logs the
 * install id, one records a crash event, and one forwards the last crash report to the app's
 * ILogger. Those continuations run separately when each App Center task finishes, in no fixed
 * order and after Init has returned.
 */
using System;
using System.Collections.Generic;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Extensions;
using FreshMvvmExtended;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace CustomerApp.Helpers
{
	public static class AppCenterHelper
	{
        public static readonly string LogTag = "LanvilioCustomerApp";

        /// <summary>
        /// Each literal that parses as a GUID adds a "platform=guid;" pair, with the GUID rewritten
        /// in its standard hyphenated form. A literal that does not parse is left out, and if
        /// neither parses the result is empty.
        /// </summary>
        public static string AppCenterStart
		{
			get
			{
				string appCenterKey = string.Empty;

                Guid iosAppCenterKey;
                if (Guid.TryParse("<ios-appcenter-secret>", out iosAppCenterKey))
                {
                    appCenterKey += $"ios={iosAppCenterKey};";
                }

                Guid androidAppCenterKey;
                if (Guid.TryParse("<android-appcenter-secret>", out androidAppCenterKey))
                {
                    appCenterKey += $"android={androidAppCenterKey};";
                }

                return appCenterKey;
			}
		}


        public static void Init(string userEmailAddress)
        {
            
            AppCenter.LogLevel = LogLevel.Verbose;
            // Start runs only once per process; a later Init still updates the log level and the
            // user id.
            if (!AppCenter.Configured)
            {
                AppCenter.Start(AppCenterHelper.AppCenterStart, typeof(Analytics), typeof(Crashes));
            }
            // A null address becomes an empty string rather than being passed on.
            AppCenter.SetUserId(userEmailAddress ?? "");

            AppCenter.GetInstallIdAsync().ContinueWith((installId) =>
            {
                AppCenterLog.Info(LogTag, "AppCenter.InstallId=" + installId.Result.ToString());
            });

            Crashes.HasCrashedInLastSessionAsync().ContinueWith((hasCrashed) =>
            {
                AppCenterLog.Info(LogTag, "Crashes.HasCrashedInLastSession=" + hasCrashed.Result.ToString());
                if (hasCrashed.Result)
                {
                    // Track a custom Crashes event for app analytics
                    Analytics.TrackEvent("App Crashed Last Session");
                }
            });


            Crashes.GetLastSessionCrashReportAsync().ContinueWith((report) =>
            {
                // The logger is resolved when the report arrives, not when Init runs, so ILogger
                // must be registered in the container by then.
                var logger = FreshIOC.Container.Resolve<ILogger>();

                if (Device.RuntimePlatform == Device.Android)
                {
                    AppCenterLog.Info(LogTag, "Crashes.LastSessionCrashReport.Exception = " + report.Result?.StackTrace + " + " + report.Result?.AndroidDetails.ThreadName);

                    if (report.Result != null)
                    {
                        var props = new Dictionary<string, string>
                        {
                            {"info","Crashes.LastSessionCrashReport.Exception"},
                            {"device", report.Result.Device.Model},
                            {"os", report.Result.Device.OsVersion},
                            {"thread", report.Result.AndroidDetails?.ThreadName}
                        };

                        // The stack trace is split by GetValuesFromLongStringForLogging, given the
                        // key length, and each piece is stored in order as st0, st1 and so on.
                        if (!string.IsNullOrEmpty(report.Result?.StackTrace))
                        {
                            var key = "st";
                            var values = report.Result.StackTrace.GetValuesFromLongStringForLogging(key.Length);
                            for (int i = 0; i < values.Length; i++)
                            {
                                props.Add(key + i, values[i]);
                            }
                        }

                        logger.Log("LastSessionCrashReport", props);
                    }
                }
                else
                {
                    // The iOS branch logs the exception name and reason instead of the thread
                    // name, and its property set has no thread entry.
                    AppCenterLog.Info(LogTag, "Crashes.LastSessionCrashReport.Exception = " + report.Result?.StackTrace + " + " + report.Result?.iOSDetails.ExceptionName + " + " + report.Result?.iOSDetails.ExceptionReason);

                    if (report.Result != null)
                    {
                        var props = new Dictionary<string, string>
                        {
                            {"info","Crashes.LastSessionCrashReport.Exception"},
                            {"device", report.Result.Device.Model},
                            {"os", report.Result.Device.OsVersion},
                        };

                        if (!string.IsNullOrEmpty(report.Result?.StackTrace))
                        {
                            var key = "st";
                            var values = report.Result.StackTrace.GetValuesFromLongStringForLogging(key.Length);
                            for (int i = 0; i < values.Length; i++)
                            {
                                props.Add(key + i, values[i]);
                            }
                        }
                        logger.Log("LastSessionCrashReport", props);
                    }
                }
            });
        }
	}
}
