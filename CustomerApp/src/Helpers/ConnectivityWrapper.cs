/*
 * Adapts the Xamarin.Essentials connectivity service to the app's own IConnectivity interface. The
 * event accessors add and remove handlers directly on the wrapped service, and the properties read
 * it at each access.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Essentials.Interfaces;

namespace CustomerApp.Helpers
{
    public class ConnectivityWrapper : CustomerApp.Common.Helpers.IConnectivity
    {
        private readonly IConnectivity _connectivity;

        public ConnectivityWrapper(IConnectivity connectivity)
        {
            _connectivity = connectivity;
        }

        public event System.EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
        {
            add
            {
                _connectivity.ConnectivityChanged += value;
            }
            remove
            {
                _connectivity.ConnectivityChanged -= value;
            }
        }

        public NetworkAccess NetworkAccess => _connectivity.NetworkAccess;
        public IEnumerable<ConnectionProfile> ConnectionProfiles => _connectivity.ConnectionProfiles;
        public bool IsConnected
        {
            get
            {
                // Only full Internet access counts; Local, ConstrainedInternet, None and Unknown
                // all give false.
                return NetworkAccess == NetworkAccess.Internet;
            }
        }
    }
}
