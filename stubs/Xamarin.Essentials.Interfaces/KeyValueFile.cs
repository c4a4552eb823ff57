// Part of the stand-ins for the essentials kit's storage: a small JSON file of string keys and
// values in the stand-in phone's app data folder, read and written whole on each call so that
// every instance, and the app after a restart, sees the same values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using ConsoleDevice;

namespace Xamarin.Essentials.Implementation
{
    /// <summary>
    /// A string dictionary kept in one file under the app data folder.
    /// </summary>
    sealed class KeyValueFile
    {
        static readonly object Gate = new object();
        readonly string _fileName;

        public KeyValueFile(string fileName)
        {
            _fileName = fileName;
        }

        public bool TryGet(string key, out string value)
        {
            lock (Gate)
            {
                return Load().TryGetValue(Check(key), out value);
            }
        }

        public void Set(string key, string value)
        {
            Update(values => values[Check(key)] = value);
        }

        public bool Remove(string key)
        {
            var removed = false;
            Update(values => removed = values.Remove(Check(key)));
            return removed;
        }

        public void Clear()
        {
            Update(values => values.Clear());
        }

        void Update(Action<Dictionary<string, string>> change)
        {
            lock (Gate)
            {
                var values = Load();
                change(values);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }
        }

        Dictionary<string, string> Load()
        {
            var path = FilePath;
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        string FilePath => Path.Combine(PhoneSettings.AppDataFolder, _fileName);

        static string Check(string key)
        {
            return key ?? throw new ArgumentNullException(nameof(key));
        }
    }
}
