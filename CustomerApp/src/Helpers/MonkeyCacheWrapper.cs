/*
 * Passes every cache call straight through to the IBarrel it was given, adding nothing of its own,
 * so expiry, eTags and JSON settings behave as the barrel's do. The constructor rejects a null
 * barrel.
 */
using System;
using CustomerApp.Common.Helpers;
using MonkeyCache;
using Newtonsoft.Json;

namespace CustomerApp.Helpers
{
    /// <summary>
    /// The app's cache over the barrel registered in the container.
    /// </summary>
    public class MonkeyCacheWrapper : IMonkeyCache
    {
        private readonly IBarrel _barrel;

        public MonkeyCacheWrapper(IBarrel barrel)
        {
            _barrel = barrel ?? throw new ArgumentNullException(nameof(barrel));
        }

        public void Add<T>(string key, T data, TimeSpan expireIn, string eTag = null, JsonSerializerSettings jsonSerializationSettings = null)
        {
            _barrel.Add(key, data, expireIn, eTag, jsonSerializationSettings);
        }

        public T Get<T>(string key, JsonSerializerSettings jsonSettings = null)
        {
            return _barrel.Get<T>(key, jsonSettings);
        }

        public bool Exists(string key) => _barrel.Exists(key);

        public bool IsExpired(string key) => _barrel.IsExpired(key);

        /// <summary>
        /// Removes only the given keys, while EmptyAll clears every entry.
        /// </summary>
        public void Empty(params string[] key) => _barrel.Empty(key);

        public void EmptyAll() => _barrel.EmptyAll();
    }
}
