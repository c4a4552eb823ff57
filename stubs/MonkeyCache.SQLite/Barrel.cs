// Stand-in for the key-value cache package's store.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using MonkeyCache;
using Newtonsoft.Json;

namespace MonkeyCache.SQLite
{
    /// <summary>
    /// The cache, one JSON file per key in the folder <c>base path/ApplicationId</c> (see
    /// <see cref="BarrelUtils.SetBaseCachePath"/>), so entries outlive the process. The folder is
    /// worked out again on every call: after a new base path or application id, the same
    /// <see cref="Current"/> works in the new folder.
    /// </summary>
    public class Barrel : IBarrel
    {
        private static readonly Lazy<Barrel> _current = new Lazy<Barrel>(() => new Barrel());

        private static volatile string _applicationId = string.Empty;

        private readonly object _gate = new object();

        private Barrel()
        {
        }

        /// <summary>
        /// Names the application's cache folder; must be set before the cache is used.
        /// </summary>
        public static string ApplicationId
        {
            get => _applicationId;
            set => _applicationId = value ?? string.Empty;
        }

        /// <summary>
        /// The cache.
        /// </summary>
        public static IBarrel Current => _current.Value;

        /// <inheritdoc />
        public void Add<T>(string key, T data, TimeSpan expireIn, string eTag = null, JsonSerializerSettings jsonSerializationSettings = null)
        {
            var entry = new Entry
            {
                Key = CheckKey(key),
                ETag = eTag,
                ExpirationDate = DateTime.UtcNow.Add(expireIn),
                Contents = jsonSerializationSettings == null
                    ? JsonConvert.SerializeObject(data)
                    : JsonConvert.SerializeObject(data, jsonSerializationSettings)
            };

            lock (_gate)
            {
                var file = FileFor(key);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                var temporary = file + ".tmp";
                File.WriteAllText(temporary, JsonConvert.SerializeObject(entry));
                File.Move(temporary, file, true);
            }
        }

        /// <inheritdoc />
        public T Get<T>(string key, JsonSerializerSettings jsonSettings = null)
        {
            var entry = Read(key);
            if (entry?.Contents == null)
            {
                return default;
            }

            return jsonSettings == null
                ? JsonConvert.DeserializeObject<T>(entry.Contents)
                : JsonConvert.DeserializeObject<T>(entry.Contents, jsonSettings);
        }

        /// <inheritdoc />
        public bool Exists(string key)
        {
            return Read(key) != null;
        }

        /// <inheritdoc />
        public bool IsExpired(string key)
        {
            var entry = Read(key);
            return entry == null || entry.ExpirationDate <= DateTime.UtcNow;
        }

        /// <inheritdoc />
        public void Empty(params string[] key)
        {
            lock (_gate)
            {
                foreach (var k in key ?? Array.Empty<string>())
                {
                    var file = FileFor(k);
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
            }
        }

        /// <inheritdoc />
        public void EmptyAll()
        {
            lock (_gate)
            {
                foreach (var file in EntryFiles())
                {
                    File.Delete(file);
                }
            }
        }

        /// <inheritdoc />
        public void EmptyExpired()
        {
            lock (_gate)
            {
                var now = DateTime.UtcNow;
                foreach (var file in EntryFiles())
                {
                    var entry = JsonConvert.DeserializeObject<Entry>(File.ReadAllText(file));
                    if (entry == null || entry.ExpirationDate <= now)
                    {
                        File.Delete(file);
                    }
                }
            }
        }

        private static string CheckKey(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException("A cache key must not be empty.", nameof(key));
            }

            return key;
        }

        private static string Folder()
        {
            if (string.IsNullOrWhiteSpace(ApplicationId))
            {
                throw new InvalidOperationException("Barrel.ApplicationId must be set before the cache is used.");
            }

            return Path.Combine(BarrelUtils.GetBasePath(), ApplicationId);
        }

        /// <summary>
        /// The file of <paramref name="key"/>: named by the key's SHA-256, so any key is a valid
        /// file name (the key itself is stored inside).
        /// </summary>
        private static string FileFor(string key)
        {
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(CheckKey(key)));
            return Path.Combine(Folder(), Convert.ToHexString(hash) + ".json");
        }

        private static string[] EntryFiles()
        {
            var folder = Folder();
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.json") : Array.Empty<string>();
        }

        private Entry Read(string key)
        {
            lock (_gate)
            {
                var file = FileFor(key);
                return File.Exists(file) ? JsonConvert.DeserializeObject<Entry>(File.ReadAllText(file)) : null;
            }
        }

        /// <summary>
        /// What one file holds.
        /// </summary>
        private sealed class Entry
        {
            public string Key { get; set; }

            public string ETag { get; set; }

            public DateTime ExpirationDate { get; set; }

            public string Contents { get; set; }
        }
    }
}
