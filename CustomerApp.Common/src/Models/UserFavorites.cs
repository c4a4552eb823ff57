/*
 * Holds favourite listing summaries. The list starts empty, so it is null only if a caller assigns
 * null.
 */
using CustomerApp.Common.Models.Listings;
using System.Collections.Generic;

namespace CustomerApp.Common.Models
{
    public class UserFavorites
    {
        public List<ListingSummary> Favorites { get; set; } = new List<ListingSummary>();
    }
}
