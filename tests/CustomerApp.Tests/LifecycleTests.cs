using System;
using System.Threading;
using CustomerApp.Common.Interfaces;
using FreshMvvmExtended;
using Plugin.Geolocator;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// J0: start, sleep and resume.
    /// </summary>
    public class LifecycleTests : PhoneTest
    {
        [Fact]
        public void ARememberedSignInWhoseTokenExpired_IsRestoredAtARestart_AndLocationFollowsSleepAndResume()
        {
            StartOnTabs();
            Environment.SetEnvironmentVariable("CUSTOMERAPI_TOKEN_LIFETIME_SECONDS", "1");
            try
            {
                SignIn();
            }
            finally
            {
                Environment.SetEnvironmentVariable("CUSTOMERAPI_TOKEN_LIFETIME_SECONDS", null);
            }

            Thread.Sleep(1500);
            StartApp();
            Phone.Tab(3);
            // Signed in: the account tab lists the user's offer requests, not "Log In/Sign Up".
            Phone.WaitFor("AccountOverviewPageRequestedPurchaseOffers");

            Phone.Sleep();
            Settle();
            Assert.False(CrossGeolocator.Current.IsListening);
            Phone.Resume();
            Settle();
            Assert.True(CrossGeolocator.Current.IsListening);

            // A settings load that finds no customer API service leaves the next resume free to load.
            var settings = FreshIOC.Container.Resolve<ISettingsService>();
            var customerApi = FreshIOC.Container.Resolve<ICustomerApiService>();
            Phone.MainThread.Invoke(() => settings.InstantAccessEnabled = false);
            FreshIOC.Container.Register<ICustomerApiService>(null);
            Phone.Sleep();
            Phone.Resume();
            Settle();
            FreshIOC.Container.Register(customerApi);
            Phone.Sleep();
            Phone.Resume();
            Settle();
            Assert.True(settings.InstantAccessEnabled);
        }
    }
}
