/*
 * Holds renewal request entries, each a key with its request time; Requests starts as an empty
 * list rather than null.
 */
using System;
using System.Collections.Generic;

namespace CustomerApp.Common.Models
{
    public class RenewalRequests
    {
        public List<RenewalRequestItem> Requests { get; set; } = new List<RenewalRequestItem>();
    }

    public class RenewalRequestItem
    {
        public string Key { get; set; }
        public DateTime RequestedOn { get; set; }
    }
}
