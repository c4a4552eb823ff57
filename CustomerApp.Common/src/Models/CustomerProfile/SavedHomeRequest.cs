/*
 * Carries the data sent to save a home: listing id, optional rating and tags.
 */
using System.Collections.Generic;

namespace CustomerApp.Common.Models.CustomerProfile
{
    public class SavedHomeRequest
    {
        public string ListingId { get; set; }

        public int? Rating { get; set; }

        public IEnumerable<string> Tags { get; set; }
    }
}
