/*
 * Holds a primary item, nearby items with their distances, and the search radius. Instances can be
 * built only through Create or Empty, and the properties are read-only after construction. IsEmpty
 * depends only on whether PrimaryListing is null.
 */
using System.Collections.Generic;

namespace CustomerApp.Common.Models.Listings
{
    public class ProximitySearchResult<T>
    {
        private ProximitySearchResult() { }

        private ProximitySearchResult(T primary, List<ProximityItem<T>> nearby, int searchRadiusInMiles)
        {

            // A null primary returns before any assignment, so the nearby list and radius are
            // discarded too. Such a result has a null list and a radius of 0 and reads as empty,
            // the same as Empty().
            if (primary == null)
                return;

            PrimaryListing = primary;

            NearbyListing = nearby;

            SearchRadiusInMiles = searchRadiusInMiles;
        }

        public T PrimaryListing { get; }

        public List<ProximityItem<T>> NearbyListing { get; }

        public int SearchRadiusInMiles { get; }


        public bool IsEmpty => PrimaryListing == null;

        public static ProximitySearchResult<T> Create(T matchingSummary, List<ProximityItem<T>> listingSummary, int searchRadiusInMiles) => new ProximitySearchResult<T>(matchingSummary, listingSummary, searchRadiusInMiles);

        public static ProximitySearchResult<T> Empty() => new ProximitySearchResult<T>();
    }
}
