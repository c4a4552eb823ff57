/*
 * Asks for listings by a list of ids, paged with 20 items per page starting at page 1 by default.
 * Ids has no default and stays null until set.
 */
using System.Collections.Generic;

namespace CustomerApp.Common.Models.Requests
{
    public class ListingsByIdsRequest
    {
        public int PageSize { get; set; } = 20;
        public int PageNumber { get; set; } = 1;

        public IList<DispositionId> Ids { get; set; }
    }
}
