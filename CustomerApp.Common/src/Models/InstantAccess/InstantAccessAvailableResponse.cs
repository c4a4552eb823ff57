/*
 * Reports whether instant access is available, and gives the availability values that act as
 * reasons.
 */
using System.Collections.Generic;
using CustomerApp.Common.Models.Enums;

namespace CustomerApp.Common.Models.InstantAccess
{
    public class InstantAccessAvailableResponse
    {
        public bool Available { get; set; }
        
        public IEnumerable<InstantAccessAvailability> Reasons { get; set; }
    }
}
