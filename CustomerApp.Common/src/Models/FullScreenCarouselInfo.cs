/*
 * Bundles a listing summary, its image strings and an integer Position, with no range checks.
 */
using CustomerApp.Common.Models.Listings;
using System.Collections.Generic;

namespace CustomerApp.Common.Models
{
    public class FullScreenCarouselInfo
    {
        public ListingSummary ListingSummary { get; set; }
        public IEnumerable<string> Images { get; set; }
        public int Position { get; set; }
    }
}
