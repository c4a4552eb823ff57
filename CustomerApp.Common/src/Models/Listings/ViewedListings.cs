/*
 * Wraps a list of viewed listings, which starts as an empty list.
 */
using System.Collections.Generic;

namespace CustomerApp.Common.Models.Listings
{
    public class ViewedListings
    {
        public List<ViewedListing> Listings { get; set; } = new List<ViewedListing>();
    }
}
