/*
 * Wraps a list of interested listings. Requests starts as an empty list rather than null, and
 * IsEmpty asks the IsNullOrEmpty extension about it.
 */
using System.Collections.Generic;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Models.Listings;

namespace CustomerApp.Common.Models
{
    public class InterestedListings
    {
        public List<InterestedListing> Requests { get; set; } = new List<InterestedListing>();

        public bool IsEmpty => Requests.IsNullOrEmpty();
    }
}
