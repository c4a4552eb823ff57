/*
 * Mirrors the connectivity members of Xamarin.Essentials behind an interface and adds an
 * IsConnected flag, so callers depend on this abstraction.
 */
using System.Collections.Generic;
using Xamarin.Essentials;

namespace CustomerApp.Common.Helpers
{
    public interface IConnectivity
    {
        NetworkAccess NetworkAccess { get; }

        IEnumerable<ConnectionProfile> ConnectionProfiles { get; }

        bool IsConnected { get; }

        event System.EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}
