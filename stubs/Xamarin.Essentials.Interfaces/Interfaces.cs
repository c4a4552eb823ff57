// Stand-in for the interfaces package over the essentials kit: one interface per phone feature
// the app reaches through dependency injection, with the members the app calls. Data types are
// the served kit's.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Xamarin.Essentials.Interfaces
{
    /// <summary>The phone's network state.</summary>
    public interface IConnectivity
    {
        NetworkAccess NetworkAccess { get; }

        IEnumerable<ConnectionProfile> ConnectionProfiles { get; }

        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    /// <summary>Encrypted key-value storage for secrets.</summary>
    public interface ISecureStorage
    {
        void RemoveAll();
    }

    /// <summary>The app's persistent settings.</summary>
    public interface IPreferences
    {
        void Remove(string key);

        void Clear();

        string Get(string key, string defaultValue);

        bool Get(string key, bool defaultValue);

        int Get(string key, int defaultValue);

        double Get(string key, double defaultValue);

        void Set(string key, string value);

        void Set(string key, bool value);

        void Set(string key, int value);

        void Set(string key, double value);
    }

    /// <summary>The UI thread.</summary>
    public interface IMainThread
    {
        bool IsMainThread { get; }

        void BeginInvokeOnMainThread(Action action);

        Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask);
    }

    /// <summary>The share sheet.</summary>
    public interface IShare
    {
        Task RequestAsync(ShareTextRequest request);
    }

    /// <summary>The web browser, in the app or outside it.</summary>
    public interface IBrowser
    {
        Task OpenAsync(Uri uri);

        Task OpenAsync(string uri, BrowserLaunchMode launchMode);
    }

    /// <summary>Opens a URI in whichever app handles its scheme.</summary>
    public interface ILauncher
    {
        /// <summary>Opens the URI; false if no app takes it.</summary>
        Task<bool> TryOpenAsync(string uri);
    }

    /// <summary>The phone's location.</summary>
    public interface IGeolocation
    {
        Task<Location> GetLocationAsync(GeolocationRequest request);
    }

    /// <summary>What the phone is.</summary>
    public interface IDeviceInfo
    {
        string Model { get; }

        string Manufacturer { get; }

        string Name { get; }

        string VersionString { get; }

        Version Version { get; }

        DevicePlatform Platform { get; }

        DeviceIdiom Idiom { get; }

        DeviceType DeviceType { get; }
    }
}
