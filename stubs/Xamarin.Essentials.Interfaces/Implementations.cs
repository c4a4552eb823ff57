// Stand-ins for the essentials kit's phone features on the stand-in phone: the network is online,
// the main thread is the one Xamarin.Forms dispatches to, the location comes from the phone's
// settings, and the share sheet, browser and launcher (dialler, mail, maps...) print what the
// phone would open ("phone opens browser: https://...").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ConsoleDevice;
using Xamarin.Essentials.Interfaces;
using FormsDevice = Xamarin.Forms.Device;

namespace Xamarin.Essentials.Implementation
{
    /// <summary>Online over Wi-Fi; the state never changes.</summary>
    public class ConnectivityImplementation : IConnectivity
    {
        public NetworkAccess NetworkAccess => NetworkAccess.Internet;

        public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
            }
            remove
            {
            }
        }
    }

    /// <summary>
    /// The phone's UI thread, through Xamarin.Forms' dispatcher; work asked for on the main
    /// thread runs at once.
    /// </summary>
    public class MainThreadImplementation : IMainThread
    {
        public bool IsMainThread => !FormsDevice.IsInvokeRequired;

        public void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
            {
                action();
            }
            else
            {
                FormsDevice.BeginInvokeOnMainThread(action);
            }
        }

        public Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (!IsMainThread)
            {
                return FormsDevice.InvokeOnMainThreadAsync(funcTask);
            }

            try
            {
                return funcTask();
            }
            catch (Exception ex)
            {
                return Task.FromException<T>(ex);
            }
        }
    }

    /// <summary>Prints the shared text.</summary>
    public class ShareImplementation : IShare
    {
        public Task RequestAsync(ShareTextRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (string.IsNullOrEmpty(request.Text) && string.IsNullOrEmpty(request.Uri))
            {
                throw new ArgumentException("Both the text and the URI are empty.", nameof(request));
            }

            var parts = new[] { request.Title, request.Subject, request.Text, request.Uri }.Where(part => !string.IsNullOrEmpty(part));
            PhoneSettings.Opens("share", string.Join(" | ", parts));
            return Task.CompletedTask;
        }
    }

    /// <summary>Prints the address the browser would show.</summary>
    public class BrowserImplementation : IBrowser
    {
        public Task OpenAsync(Uri uri) => Open(uri, BrowserLaunchMode.SystemPreferred);

        public Task OpenAsync(string uri, BrowserLaunchMode launchMode) => Open(new Uri(uri), launchMode);

        static Task Open(Uri uri, BrowserLaunchMode launchMode)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            if (!PhoneSettings.HasBrowser)
            {
                throw new InvalidOperationException("The phone has no browser to open " + uri.AbsoluteUri);
            }

            PhoneSettings.Opens(launchMode == BrowserLaunchMode.External ? "external browser" : "browser", uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Prints the app a URI would open, chosen by its scheme: dialler (tel; the number is
    /// printed), messages (sms), mail (mailto), maps (geo), browser (http, https), else "app".
    /// </summary>
    public class LauncherImplementation : ILauncher
    {
        /// <summary>Any absolute URI opens; a relative one gives false.</summary>
        public Task<bool> TryOpenAsync(string uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            if (!Uri.TryCreate(uri, UriKind.Absolute, out var parsed))
            {
                return Task.FromResult(false);
            }

            var app = AppFor(parsed);
            PhoneSettings.Opens(app, app == "dialler" ? uri.Substring(parsed.Scheme.Length + 1) : uri);
            return Task.FromResult(true);
        }

        static string AppFor(Uri uri)
        {
            switch (uri.Scheme.ToLowerInvariant())
            {
                case "tel":
                    return "dialler";
                case "sms":
                    return "messages";
                case "mailto":
                    return "mail";
                case "geo":
                case "maps":
                    return "maps";
                case "http":
                case "https":
                    return "browser";
                default:
                    return "app";
            }
        }
    }

    /// <summary>
    /// The location set in the phone's settings (CONSOLEDEVICE_LATITUDE / CONSOLEDEVICE_LONGITUDE),
    /// reported as a real fix, not a mock one.
    /// </summary>
    public class GeolocationImplementation : IGeolocation
    {
        public Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            return Task.FromResult(new Location(PhoneSettings.Latitude, PhoneSettings.Longitude, DateTimeOffset.UtcNow)
            {
                Accuracy = 10,
                IsFromMockProvider = false
            });
        }
    }

    /// <summary>A physical Android phone.</summary>
    public class DeviceInfoImplementation : IDeviceInfo
    {
        public string Model => "Console phone";

        public string Manufacturer => "Console";

        public string Name => "Console phone";

        public string VersionString => Version.ToString();

        public Version Version => new Version(13, 0);

        public DevicePlatform Platform => DevicePlatform.Android;

        public DeviceIdiom Idiom => DeviceIdiom.Phone;

        public DeviceType DeviceType => DeviceType.Physical;
    }
}
