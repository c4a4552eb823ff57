// Stand-in for the key-value cache package's cache contract.
using System;
using Newtonsoft.Json;

namespace MonkeyCache
{
    /// <summary>
    /// A key-value cache kept on the device; each entry has an expiry time and an optional eTag.
    /// </summary>
    public interface IBarrel
    {
        /// <summary>
        /// Stores <paramref name="data"/> (serialized with <paramref name="jsonSerializationSettings"/>)
        /// under <paramref name="key"/>, replacing any earlier entry; it expires after <paramref name="expireIn"/>.
        /// </summary>
        void Add<T>(string key, T data, TimeSpan expireIn, string eTag = null, JsonSerializerSettings jsonSerializationSettings = null);

        /// <summary>
        /// The data stored under <paramref name="key"/>, expired or not; default when there is none.
        /// </summary>
        T Get<T>(string key, JsonSerializerSettings jsonSettings = null);

        /// <summary>
        /// Whether an entry (expired or not) is stored under <paramref name="key"/>.
        /// </summary>
        bool Exists(string key);

        /// <summary>
        /// Whether the entry under <paramref name="key"/> has expired; true when there is none.
        /// </summary>
        bool IsExpired(string key);

        /// <summary>
        /// Removes the entries under the given keys.
        /// </summary>
        void Empty(params string[] key);

        /// <summary>
        /// Removes every entry.
        /// </summary>
        void EmptyAll();

        /// <summary>
        /// Removes the expired entries.
        /// </summary>
        void EmptyExpired();
    }
}
