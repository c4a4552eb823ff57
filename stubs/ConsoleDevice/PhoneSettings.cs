// Part of the stand-in phone: its settings, read from CONSOLEDEVICE_* environment variables each
// time they are needed, and the line it prints when it hands something to another app. This file
// is also compiled into the phone-feature stand-ins (location, camera, preferences, browser...)
// so that they all read the same settings without depending on the phone project.
using System;
using System.Globalization;
using System.IO;

namespace ConsoleDevice
{
    /// <summary>
    /// The stand-in phone's settings.
    /// </summary>
    static class PhoneSettings
    {
        /// <summary>Folder of the app's data (preferences, secure storage, pictures).</summary>
        public const string AppDataVariable = "CONSOLEDEVICE_APPDATA";

        /// <summary>Latitude of the phone's location, invariant culture.</summary>
        public const string LatitudeVariable = "CONSOLEDEVICE_LATITUDE";

        /// <summary>Longitude of the phone's location, invariant culture.</summary>
        public const string LongitudeVariable = "CONSOLEDEVICE_LONGITUDE";

        /// <summary>Image file that the camera and the photo album hand back.</summary>
        public const string ImageVariable = "CONSOLEDEVICE_IMAGE";

        /// <summary>"none": the phone has no browser, so opening a web page fails.</summary>
        public const string BrowserVariable = "CONSOLEDEVICE_BROWSER";

        /// <summary>The phone's locale, a culture name such as "en-US".</summary>
        public const string CultureVariable = "CONSOLEDEVICE_CULTURE";

        /// <summary>Start of each line the phone prints when it opens another app.</summary>
        public const string OpensPrefix = "phone opens ";

        /// <summary>Default location: Phoenix, Arizona.</summary>
        public const double DefaultLatitude = 33.45;
        public const double DefaultLongitude = -112.07;

        // An 8x8 grey baseline JPEG.
        const string DefaultImageBase64 =
            "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAAEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEBAQEB" +
            "AQEBAQEBAQEBAQEBAQH/wAALCAAIAAgBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAAAP/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAI" +
            "AQEAAD8AP//Z";

        static readonly object Gate = new object();

        /// <summary>
        /// The app data folder (created if missing): CONSOLEDEVICE_APPDATA, else "ConsoleDevice"
        /// under the user's local application data.
        /// </summary>
        public static string AppDataFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable(AppDataVariable);
                if (string.IsNullOrWhiteSpace(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ConsoleDevice");
                }

                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static bool HasBrowser => Environment.GetEnvironmentVariable(BrowserVariable) != "none";

        /// <summary>The phone's locale: CONSOLEDEVICE_CULTURE, else "en-US".</summary>
        public static CultureInfo Culture => CultureInfo.GetCultureInfo(Environment.GetEnvironmentVariable(CultureVariable) ?? "en-US");

        public static double Latitude => ReadDouble(LatitudeVariable, DefaultLatitude);

        public static double Longitude => ReadDouble(LongitudeVariable, DefaultLongitude);

        /// <summary>
        /// Path of the image the camera and album return: CONSOLEDEVICE_IMAGE, else a small JPEG
        /// written once into the app data folder.
        /// </summary>
        public static string ImageFile
        {
            get
            {
                var file = Environment.GetEnvironmentVariable(ImageVariable);
                if (!string.IsNullOrWhiteSpace(file))
                {
                    return file;
                }

                file = Path.Combine(AppDataFolder, "camera-image.jpg");
                lock (Gate)
                {
                    if (!File.Exists(file))
                    {
                        File.WriteAllBytes(file, Convert.FromBase64String(DefaultImageBase64));
                    }
                }

                return file;
            }
        }

        /// <summary>
        /// Name of the AppDomain data slot where the running phone puts an Action&lt;string&gt; that
        /// receives what it opens.
        /// </summary>
        public const string OpensSink = "ConsoleDevice.Opens";

        /// <summary>
        /// Name of the AppDomain data slot where the phone counts the apps it has loaded, so that
        /// the phone-feature stand-ins can give each app what its own process would have.
        /// </summary>
        public const string AppRunSlot = "ConsoleDevice.AppRun";

        /// <summary>How many apps the phone has loaded in this process (0 before the first).</summary>
        public static int AppRun => AppDomain.CurrentDomain.GetData(AppRunSlot) is int run ? run : 0;

        /// <summary>
        /// Hands what the phone would open in another app ("browser: https://...") to the running
        /// phone, or prints it as "phone opens browser: https://..." when no phone runs.
        /// </summary>
        public static void Opens(string what, string detail)
        {
            var line = what + ": " + detail;
            if (AppDomain.CurrentDomain.GetData(OpensSink) is Action<string> sink)
            {
                sink(line);
            }
            else
            {
                Console.Out.WriteLine(OpensPrefix + line);
            }
        }

        static double ReadDouble(string variable, double fallback)
        {
            var text = Environment.GetEnvironmentVariable(variable);
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : fallback;
        }
    }
}
