// The platform head's part, as the phone projects do it: the stand-in phone and, unless a URL is
// set, the stand-in backend, then the app loaded on the phone. The tests load the app through
// this class too.
using System;
using System.Threading.Tasks;
using ConsoleDevice;
using CustomerApi;
using CustomerApp;
using CustomerApp.Common.Constants;
using FormsToolkit;

namespace Example
{
    public static class PlatformHead
    {
        /// <summary>
        /// Starts the phone and, when CUSTOMERAPP_API_URL is not set, the stand-in backend on a
        /// free loopback port, pointing both URL settings at it.
        /// </summary>
        public static async Task<Phone> StartAsync()
        {
            var phone = Phone.Start();
            if (Environment.GetEnvironmentVariable("CUSTOMERAPP_API_URL") == null)
            {
                var url = await CustomerApiServer.StartAsync();
                Environment.SetEnvironmentVariable("CUSTOMERAPP_API_URL", url);
                Environment.SetEnvironmentVariable("GOOGLE_MAPS_API_URL", url);
            }

            return phone;
        }

        /// <summary>
        /// Loads the app on the phone: the logger the app expects from its head, the app itself,
        /// and the head's answers to the requests only the phone serves (feedback and bug
        /// reports, printed).
        /// </summary>
        public static void LoadApplication(Phone phone)
        {
            phone.Run(() =>
            {
                AppSetup.SetupLogger();
                var app = new App();
                MessagingService.Current.Subscribe<string>(MessagingConstants.SuggestImprovement,
                    (service, email) => phone.Output.WriteLine($"phone opens feedback form for {email}"));
                MessagingService.Current.Subscribe<string>(MessagingConstants.ReportAnIssue,
                    (service, email) => phone.Output.WriteLine($"phone opens bug report for {email}"));
                return app;
            });
        }
    }
}
