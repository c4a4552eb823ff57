using System;
using Newtonsoft.Json;

namespace CustomerApp.Common.Helpers
{
    /// <summary>
    /// The app's key-value cache with expiry, kept on the device.
    /// </summary>
    public interface IMonkeyCache
    {
        void Add<T>(string key, T data, TimeSpan expireIn, string eTag = null, JsonSerializerSettings jsonSerializationSettings = null);

        T Get<T>(string key, JsonSerializerSettings jsonSettings = null);

        bool Exists(string key);

        bool IsExpired(string key);

        void Empty(params string[] key);

        void EmptyAll();
    }
}
