// Stand-in for the analytics service's core entry point. Nothing is sent anywhere: start-up and
// the user id are written to standard error.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    /// <summary>
    /// Start-up and identity of the analytics service.
    /// </summary>
    public static class AppCenter
    {
        private static readonly Guid _installId = Guid.NewGuid();

        /// <summary>
        /// How much <see cref="AppCenterLog"/> writes.
        /// </summary>
        public static LogLevel LogLevel { get; set; } = LogLevel.Assert;

        /// <summary>
        /// Whether <see cref="Start"/> has run.
        /// </summary>
        public static bool Configured { get; private set; }

        /// <summary>
        /// Starts the service with the given feature types.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            Configured = true;
            Console.Error.WriteLine("[analytics] started with "
                + string.Join(", ", (services ?? Array.Empty<Type>()).Select(s => s.Name)));
        }

        /// <summary>
        /// Sets the user the following events belong to.
        /// </summary>
        public static void SetUserId(string userId)
        {
            Console.Error.WriteLine("[analytics] user id: " + userId);
        }

        /// <summary>
        /// This installation's id (one per process here).
        /// </summary>
        public static Task<Guid?> GetInstallIdAsync()
        {
            return Task.FromResult<Guid?>(_installId);
        }
    }
}
