/*
 * Holds instant-access showing records. The list starts empty, so it is null only if a caller
 * assigns null.
 */
using CustomerApp.Common.Models.InstantAccess;
using System.Collections.Generic;

namespace CustomerApp.Common.Models
{
    public class UserShowings
    {
        public List<InstantAccessShowingRecord> Showings { get; set; } = new List<InstantAccessShowingRecord>();
    }
}
