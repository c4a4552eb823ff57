/*
 * Holds a saved home as returned, with numeric id, listing id, optional rating, tags and creation
 * and modification times; every member is virtual and can be overridden.
 */
using System;
using System.Collections.Generic;

namespace CustomerApp.Common.Models.CustomerProfile
{
    public class SavedHomeResponse
    {
        public virtual int Id { get; set; }

        public virtual string ListingId { get; set; }

        public virtual int? Rating { get; set; }

        public virtual IEnumerable<string> Tags { get; set; }

        public virtual DateTime CreatedDateTime { get; set; }

        public virtual DateTime ModifiedDateTime { get; set; }
    }
}
