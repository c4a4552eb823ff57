// Part of the stand-in phone: the platform services Xamarin.Forms asks a platform for (main
// thread, timers, ticker, named sizes, screen metrics, system styles, file store, web streams).
// Nothing is drawn: animations finish at once, and views measure to a nominal size.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ConsoleDevice
{
    /// <summary>
    /// Xamarin.Forms' platform services on the stand-in phone.
    /// </summary>
    sealed class PhonePlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        readonly PhoneThread _mainThread;

        public PhonePlatformServices(PhoneThread mainThread)
        {
            _mainThread = mainThread;
        }

        public bool IsInvokeRequired => !_mainThread.IsCurrent;

        /// <summary>
        /// This always reports Android whatever the host runs on, so Device.RuntimePlatform checks
        /// take the Android branch.
        /// </summary>
        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// This is always Light, where a real phone follows its system dark-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _mainThread.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback) => _mainThread.StartTimer(interval, callback);

        public Ticker CreateTicker() => new InstantTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Medium:
                    return 16;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Header:
                    return 20;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 18;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false))
            {
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                var stream = new MemoryStream();
                await response.Content.CopyToAsync(stream, cancellationToken).ConfigureAwait(false);
                stream.Position = 0;
                return stream;
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(Path.Combine(PhoneSettings.AppDataFolder, "IsolatedStorage"));

        public void OpenUriAction(Uri uri)
        {
            var scheme = uri.Scheme.ToLowerInvariant();
            // Nothing is launched: the URI is only reported through PhoneSettings.Opens, tagged by
            // scheme, so "tel:123" gives "dialler: tel:123", and any scheme other than tel,
            // mailto, http or https gives "app".
            var app = scheme == "tel" ? "dialler" : scheme == "mailto" ? "mail" : scheme == "http" || scheme == "https" ? "browser" : "app";
            PhoneSettings.Opens(app, uri.OriginalString);
        }

        public void QuitApplication()
        {
            // This only prints a line, unlike a real platform, which would end the app; here the
            // app and the main thread keep running.
            Console.Out.WriteLine("phone: the app asked to quit");
        }

        /// <summary>Nothing is drawn, so each view asks for a nominal 100 by 20.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(Math.Min(100, widthConstraint), Math.Min(20, heightConstraint)));
        }
    }

    /// <summary>
    /// A portrait phone screen of 411 by 843 points at 2.625 pixels a point.
    /// </summary>
    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public PhoneDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 2214);

        public override Size ScaledScreenSize => new Size(411, 843);

        public override double ScalingFactor => 2.625;
    }

    /// <summary>
    /// A ticker that is switched off, as in a phone's battery saver: Xamarin.Forms then finishes
    /// each animation at once.
    /// </summary>
    sealed class InstantTicker : Ticker
    {
        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
        }

        protected override void DisableTimer()
        {
        }
    }

    /// <summary>
    /// The platform's system styles (Device.Styles), as plain styles over the nominal sizes.
    /// </summary>
    sealed class PhoneSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            void Add(string key, NamedSize size)
            {
                var style = new Style(typeof(Label));
                style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) });
                dictionary[key] = style;
            }

            Add(Device.Styles.TitleStyleKey, NamedSize.Title);
            Add(Device.Styles.SubtitleStyleKey, NamedSize.Subtitle);
            Add(Device.Styles.BodyStyleKey, NamedSize.Body);
            Add(Device.Styles.CaptionStyleKey, NamedSize.Caption);
            Add(Device.Styles.ListItemTextStyleKey, NamedSize.Default);
            Add(Device.Styles.ListItemDetailTextStyleKey, NamedSize.Small);
            return dictionary;
        }
    }

    /// <summary>
    /// The app's private file store, a folder under the app data folder.
    /// </summary>
    sealed class FolderStorage : IIsolatedStorageFile
    {
        readonly string _root;

        public FolderStorage(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path)), TimeSpan.Zero));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        string Full(string path) => Path.Combine(_root, path);
    }
}
