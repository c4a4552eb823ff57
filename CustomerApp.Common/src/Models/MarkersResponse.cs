/*
 * Holds map clusters and listing summaries and turns null inputs into empty sequences. Only
 * clusters with more than two dispositions are kept, e.g. 3 is kept and 2 is dropped. Where runs
 * lazily, so the filter is applied again on each enumeration of Clusters.
 */
using System.Collections.Generic;
using System.Linq;
using CustomerApp.Common.Models.Listings;

namespace CustomerApp.Common.Models
{
    public class MarkersResponse
    {
        public MarkersResponse(IEnumerable<ClusterResult> clusters, IEnumerable<ListingSummary> listings)
        {
            Clusters = (clusters ?? System.Array.Empty<ClusterResult>()).Where(c => c.TotalDispositions > 2);
            Listings = listings ?? System.Array.Empty<ListingSummary>();
        }

        public IEnumerable<ClusterResult> Clusters { get; }
        public IEnumerable<ListingSummary> Listings { get; }
    }
}
