/*
 * Builds a ListingSummary from a Listing, passing fields positionally in the constructor's order;
 * missing bathroom, bedroom, square-footage and price values become 0, and the price is converted
 * from decimal to double.
 */
using CustomerApp.Common.Models;
using CustomerApp.Common.Models.Listings;

namespace CustomerApp.Common.Helpers
{
    public static class ModelMapper
    {
        public static ListingSummary ToListingSummary(this Listing listing)
        {
            // The parsed id supplies both the source argument and the id itself.
            var listingDispositionId = DispositionId.Parse(listing.Id);
            return new ListingSummary(
                listingDispositionId.Source,
                listing.Address,
                listing.Bathrooms ?? 0,
                listing.Bedrooms ?? 0,
                listing.City,
                listing.SquareFootage ?? 0,
                listing.Coordinate,
                listingDispositionId,
                listing.DefaultImage,
                (double) (listing.CurrentListPrice ?? 0),
                listing.AddressSlug,
                listing.State,
                listing.FormattedStatus,
                listing.ZipCode,
                listing.IsInstantAccess,
                listing.IsInGatedCommunity,
                listing.OpenHomes,
                listing.NextOpenHomeTime,
                listing.ListingDate,
                listing.Rating,
                listing.Tags,
                listing.UTourHomesGuid
            );
        }
    }
}
