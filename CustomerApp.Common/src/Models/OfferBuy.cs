/*
 * Offer data: an integer disposition id, contact fields, the instant access key, a decimal offer
 * amount, and closing and financing choices as strings.
 */
namespace CustomerApp.Common.Models
{
    public class OfferBuy
    {
        public int DispositionId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
        public string InstantAccessKey { get; set; }
        public decimal Offer { get; set; }
        public string ClosingPeriod { get; set; }
        public string FinancingType { get; set; }
    }
}
