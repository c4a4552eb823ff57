using System;

namespace CustomerApp.Common.Models.Listings
{
    /// <summary>
    /// One history entry. DateTimeViewed is converted with ToLocalTime, so it should be stored as
    /// UTC.
    /// </summary>
    public class ViewedListing
    {
        /// <summary>
        /// Gets or sets the disposition identifier.
        /// </summary>
        public DispositionId DispositionId { get; set; }

        /// <summary>
        /// Gets or sets the time when the home was viewed
        /// </summary>
        public DateTime DateTimeViewed { get; set; }

        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// Gets the Local Date Viewed.
        /// </summary>
        /// <value>
        /// The local date viewed.
        /// </value>
        public string LocalDateViewed => DateTimeViewed.ToLocalTime().ToShortDateString();

        /// <summary>
        /// Gets the Local Time Viewed.
        /// </summary>
        /// <value>
        /// The local time viewed.
        /// </value>
        public string LocalTimeViewed => DateTimeViewed.ToLocalTime().ToShortTimeString();

    }
}
