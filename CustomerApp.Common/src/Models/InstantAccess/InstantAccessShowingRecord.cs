using System;
using System.Runtime.Serialization;
using CustomerApp.Common.Models.Enums;

namespace CustomerApp.Common.Models.InstantAccess
{
    /// <summary>
    /// Stored record of one instant access request. The Local* display properties are marked
    /// IgnoreDataMember so they are not persisted. RequestDateTime should be UTC for them to show
    /// correctly.
    /// </summary>
    public class InstantAccessShowingRecord
    {
        /// <summary>
        /// Gets or sets the disposition identifier.
        /// </summary>
        /// <value>
        /// The disposition identifier.
        /// </value>
        public DispositionId DispositionId { get; set; }

        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        /// <value>
        /// The address.
        /// </value>
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the image URL.
        /// </summary>
        /// <value>
        /// The image URL.
        /// </value>
        public string ImageUrl { get; set; }

        /// <summary>
        /// Gets or sets the formatted list price.
        /// </summary>
        /// <value>
        /// The formatted list price.
        /// </value>
        public string FormattedListPrice { get; set; }

        /// <summary>
        /// Gets or sets the instant access key.
        /// </summary>
        /// <value>
        /// The instant access key.
        /// </value>
        public string InstantAccessKey { get; set; }

        /// <summary>
        /// Gets or sets Request Date Time.
        /// </summary>
        /// <value>
        /// The Date and Time the user requested instant access.
        /// </value>
        public DateTime RequestDateTime { get; set; }
       
        /// <summary>
        /// Gets the Local Request Date.
        /// </summary>
        /// <value>
        /// The local request date.
        /// </value>
        [IgnoreDataMember]
        public string LocalRequestDate => RequestDateTime.ToLocalTime().ToShortDateString();

        /// <summary>
        /// Gets the Local Request Time.
        /// </summary>
        /// <value>
        /// The local request time.
        /// </value>
        [IgnoreDataMember]
        public string LocalRequestTime => RequestDateTime.ToLocalTime().ToShortTimeString();

        /// <summary>
        /// Gets or sets the showing status.
        /// </summary>
        /// <value>
        /// The showing status.
        /// </value>
        public ShowingStatus ShowingStatus { get; set; }

        /// <summary>
        /// Stays null until the user gives feedback. UserDismissedFeedbackRequest tracks whether
        /// the prompt was declined.
        /// </summary>
        public Feedback  Feedback { get; set; }

        public bool UserDismissedFeedbackRequest { get; set; }
    }
}
