/*
 * Places an offer request in the active, expired or closed group from its Expired, Lost and Status
 * values, and picks a button caption from that group and CurrentStep. Status is compared with
 * "Closed" by a case-sensitive ordinal match, and a null Status makes these members throw
 * NullReferenceException.
 */
using System.Linq;
using System.Runtime.Serialization;

namespace CustomerApp.Common.Models
{
    public class OfferRequest
    {
        [IgnoreDataMember]
        string[] UploadPhotoStatuses = { "NewRequest", "OfferInProgress", "OfferReview" };

        public string Key { get; set; }

        public string CurrentStep { get; set; }

        public string Status { get; set; }

        public bool Expired { get; set; }

        public bool Lost { get; set; }

        public bool IsActive => !Expired && !Lost && !Status.Equals("Closed");

        public bool IsExpired => Expired && !Lost && !Status.Equals("Closed");

        public bool IsClosed => Lost || Status.Equals("Closed");

        /// <summary>
        /// The three checks don't overlap and together cover every case: Lost or a Closed status
        /// gives closed, then Expired gives expired, and anything else is active.
        /// </summary>
        public string StatusGroup
        {
            get
            {
                if (IsActive)
                {
                    return "active";
                }
                if (IsExpired)
                {
                    return "expired";
                }
                if (IsClosed)
                {
                    return "closed";
                }

                return null;
            }
        }

        /// <summary>
        /// Active with step OfferSent gives "View Offer", active with a step in UploadPhotoStatuses
        /// gives "Upload Photos", expired with OfferSent gives "Renew Offer", and anything else
        /// gives null. CurrentStep must not be null on the active and expired paths.
        /// </summary>
        public string CallToAction
        {
            get
            {
                if (IsActive)
                {
                    if (CurrentStep.Equals("OfferSent"))
                    {
                        return "View Offer";
                    }
                    if (UploadPhotoStatuses.Contains(CurrentStep))
                    {
                        return "Upload Photos";
                    }
                }
                else if (IsExpired && CurrentStep.Equals("OfferSent"))
                {
                    return "Renew Offer";
                }

                return null;
            }
        }
    }
}
