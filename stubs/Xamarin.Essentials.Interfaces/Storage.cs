// Stand-ins for the essentials kit's preferences and secure storage. Values are kept in
// preferences.json and secure-storage.json in the stand-in phone's app data folder
// (CONSOLEDEVICE_APPDATA), so they survive a restart of the app.
using System;
using System.Globalization;
using Xamarin.Essentials.Interfaces;

namespace Xamarin.Essentials.Implementation
{
    /// <summary>
    /// The app's settings; numbers are stored as invariant text.
    /// </summary>
    public class PreferencesImplementation : IPreferences
    {
        readonly KeyValueFile _file = new KeyValueFile("preferences.json");

        public void Remove(string key) => _file.Remove(key);

        public void Clear() => _file.Clear();

        public string Get(string key, string defaultValue) => _file.TryGet(key, out var value) ? value : defaultValue;

        public bool Get(string key, bool defaultValue) => Read(key, defaultValue, text => bool.Parse(text));

        public int Get(string key, int defaultValue) => Read(key, defaultValue, text => int.Parse(text, CultureInfo.InvariantCulture));

        public double Get(string key, double defaultValue) => Read(key, defaultValue, text => double.Parse(text, CultureInfo.InvariantCulture));

        /// <summary>A null string removes the key.</summary>
        public void Set(string key, string value)
        {
            if (value == null)
            {
                _file.Remove(key);
            }
            else
            {
                _file.Set(key, value);
            }
        }

        public void Set(string key, bool value) => _file.Set(key, value.ToString(CultureInfo.InvariantCulture));

        public void Set(string key, int value) => _file.Set(key, value.ToString(CultureInfo.InvariantCulture));

        public void Set(string key, double value) => _file.Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        /// <summary>A missing key, or a value stored as another type, gives the default.</summary>
        T Read<T>(string key, T defaultValue, Func<string, T> parse)
        {
            if (!_file.TryGet(key, out var text) || text == null)
            {
                return defaultValue;
            }

            try
            {
                return parse(text);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
            catch (OverflowException)
            {
                return defaultValue;
            }
        }
    }

    /// <summary>
    /// Storage for secrets; on the stand-in phone a file like the preferences.
    /// </summary>
    public class SecureStorageImplementation : ISecureStorage
    {
        readonly KeyValueFile _file = new KeyValueFile("secure-storage.json");

        public void RemoveAll() => _file.Clear();
    }
}
