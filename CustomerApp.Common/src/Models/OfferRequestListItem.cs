/*
 * A display row for an offer request: two address lines, a request key, a raw status, and a
 * friendly status with its Xamarin.Forms colour.
 */
using Xamarin.Forms;

namespace CustomerApp.Common.Models
{
    public class OfferRequestListItem
    {
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string FriendlyStatus { get; set; }
        public Color FriendlyStatusColor { get; set; }
        public string RequestKey { get; set; }
        public string Status { get; set; }
    }
}
