// The harness of the job tests. Derive a test class from PhoneTest: the stand-in phone and the
// in-process stand-in backend start once per test run (through example's PlatformHead; a
// CUSTOMERAPP_API_URL of the environment is ignored), and each test gets a fresh phone (its own
// data folder: preferences, cache; no CONSOLEDEVICE_* or CUSTOMERAPI_* setting left from another
// test) and a backend back at its seed (CustomerApiServer.Outbox holds the mails and texts it sent).
//
//     public class MyJobTests : PhoneTest
//     {
//         [Fact]
//         public void SomethingWorks()
//         {
//             StartOnTabs();            // or StartApp() for a fresh phone's first screen
//             SignIn();                 // buyer@example.com, through the app's login backdoor
//             Phone.Tab(3);
//             Phone.Tap("AccountSettingsPageHousingMarket");
//             Phone.WaitFor("Phoenix, AZ");
//         }
//     }
//
// Drive the app with Phone (Tap, Type, Answer, Back, Tab, Link, Sleep, Resume, WaitFor, Screen,
// WaitIdle, Opened); StartApp() again is a restart on the same phone. A test fails if anything
// escaped the phone's main thread (a crash on a real phone). Tests run one at a time: the app and
// its container are static.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ConsoleDevice;
using CustomerApi;
using Example;
using MonkeyCache;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomerApp.Tests
{
    public abstract class PhoneTest : IDisposable
    {
        /// <summary>The backend's first market area, as the onboarding backdoor takes it.</summary>
        protected const string PhoenixMarketJson =
            "{\"name\":\"phoenix\",\"title\":\"Phoenix, AZ\",\"slug\":\"phoenix\",\"coordinates\":{\"latitude\":33.45,\"longitude\":-112.07}," +
            "\"markets\":[{\"name\":\"phoenix\",\"title\":\"Phoenix\",\"enabled\":true}]}";

        static readonly Lazy<Phone> SharedPhone = new Lazy<Phone>(() =>
        {
            Environment.SetEnvironmentVariable("CUSTOMERAPP_API_URL", null);
            return Task.Run(PlatformHead.StartAsync).GetAwaiter().GetResult();
        });

        protected PhoneTest()
        {
            Phone = SharedPhone.Value;
            // The phone's and the backend's settings of an earlier test are dropped.
            foreach (var name in Environment.GetEnvironmentVariables().Keys.Cast<string>().Where(name => name.StartsWith("CONSOLEDEVICE_") || name.StartsWith("CUSTOMERAPI_")))
            {
                Environment.SetEnvironmentVariable(name, null);
            }

            DataFolder = Path.Combine(Path.GetTempPath(), "customerapp-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Environment.SetEnvironmentVariable("CONSOLEDEVICE_APPDATA", Path.Combine(DataFolder, "phone"));
            // The app sets the cache folder once per process; each test gets its own.
            BarrelUtils.SetBaseCachePath(DataFolder);
            CustomerApiServer.Reset();
        }

        protected Phone Phone { get; }

        /// <summary>This test's phone data folder.</summary>
        protected string DataFolder { get; }

        protected App App => (App)Xamarin.Forms.Application.Current;

        /// <summary>
        /// Starts the app (or restarts it) and waits until it has settled. As in the new process a
        /// phone starts an app in, no message subscription of an earlier app is left to answer and
        /// no tab container of it is left in the app's static (the phone drops the rest).
        /// </summary>
        protected void StartApp()
        {
            var messaging = FormsToolkit.MessagingService.Current;
            var fields = BindingFlags.NonPublic | BindingFlags.Instance;
            lock (typeof(FormsToolkit.MessagingService).GetField("_gate", fields).GetValue(messaging))
            {
                ((IList)typeof(FormsToolkit.MessagingService).GetField("_subscriptions", fields).GetValue(messaging)).Clear();
            }

            App.FreshTabNavContainer = null;
            PlatformHead.LoadApplication(Phone);
            Settle();
        }

        /// <summary>Starts the app with onboarding done (Phoenix), through the app's backdoor.</summary>
        protected void StartOnTabs()
        {
            StartApp();
            Phone.MainThread.Invoke(() => App.HandleBypassOnboardingBackdoor(PhoenixMarketJson));
            Phone.WaitFor("SearchPage");
            Settle();
        }

        /// <summary>Signs in with remember-me, through the app's login backdoor.</summary>
        protected void SignIn(string email = "buyer@example.com", string password = "Password1!")
        {
            Phone.MainThread.Invoke(() => App.HandleLoginBackdoor($"{{\"Email\":\"{email}\",\"Password\":\"{password}\"}}"));
            Settle();
        }

        /// <summary>Waits until the phone is quiet (no main-thread work, no web request).</summary>
        protected void Settle()
        {
            Assert.True(Phone.WaitIdle(TimeSpan.FromSeconds(20)), "The phone did not settle:" + Environment.NewLine + Phone.Screen());
        }

        public void Dispose()
        {
            Phone.WaitIdle(TimeSpan.FromSeconds(20));
            Assert.Empty(Phone.Errors);
        }
    }
}
