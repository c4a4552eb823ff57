/*
 * Wraps listing summaries with a separate overall count. The constructor replaces a null sequence
 * with an empty array, so Dispositions is never null. TotalDispositions is not derived from that
 * sequence and stays 0 unless the caller passes the total.
 */
using CustomerApp.Common.Models.Listings;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CustomerApp.Common.Models
{
    public sealed class ListingsSearchResponse
    {
        public ListingsSearchResponse(
            IEnumerable<ListingSummary> dispositions,
            int totalDispositions = 0)
        {
            Dispositions = dispositions ?? Array.Empty<ListingSummary>();
            TotalDispositions = totalDispositions;
        }

        public IEnumerable<ListingSummary> Dispositions { get; }

        public int TotalDispositions { get; }
    }
}
