/*
 * Groups a set of photos with an optional overall verification status.
 */
using System.Collections.Generic;

namespace CustomerApp.Common.Models.CustomerVerification
{
    public class PhotoVerification
    {
        public IEnumerable<Photo> Photos { get; set; }
        
        public VerificationStatus? VerificationStatus { get; set; }
    }
}
