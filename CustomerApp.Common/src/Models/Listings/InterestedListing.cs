/*
 * Records a listing marked as interesting together with the moment it was marked. Unless a time is
 * passed in, the constructors stamp DateTime.UtcNow when the object is built, so the time reflects
 * construction.
 */
using System;

namespace CustomerApp.Common.Models.Listings
{
    public class InterestedListing
    {
        public DispositionId DispositionId { get; set; }
        public DateTime MarkedInterestedDateTime { get; set; }

        public InterestedListing()
        {
            // The parameterless form starts the id as DispositionId.Empty rather than leaving it
            // unset.
            this.DispositionId = Models.DispositionId.Empty;
            this.MarkedInterestedDateTime = DateTime.UtcNow;
        }

        public InterestedListing(DispositionId dispositionId)
        {
            this.DispositionId = dispositionId;
            this.MarkedInterestedDateTime = DateTime.UtcNow;
        }

        public InterestedListing(DispositionId dispositionId, DateTime markedInterestedDateTime)
        {
            this.DispositionId = dispositionId;
            this.MarkedInterestedDateTime = markedInterestedDateTime;
        }
    }
}
