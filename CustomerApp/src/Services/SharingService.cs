/*
 * Shares a listing through the platform share sheet as a title plus a message that links to the
 * listing's page on the buy site. A full Listing is converted to a ListingSummary and handed to
 * the summary overload. That overload builds the message, opens the share request and logs the
 * outcome with the view model name the caller passes. Failures do not reach the caller as
 * exceptions; they come back as false.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Concrete.Mobile.Logging.Abstractions;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.Resx;
using Xamarin.Essentials.Interfaces;

namespace CustomerApp.Services
{
    public class SharingService : ISharingService
    {
        private readonly IShare _share;
        private readonly ILogger _logger;

        /// <summary>
        /// Overwritten on every summary share and read back when logging the success event.
        /// </summary>
        public string ViewModelSharedFrom { get; set; }

        public SharingService(IShare share, ILogger logger) 
        {
            _share = share ?? throw new ArgumentNullException(nameof(share));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public async Task<bool> Share(Common.Models.Listings.Listing listing, string viewModelSharedFrom)
        {
            // A null listing is logged with the reason and the calling view model, and is not
            // shared.
            if (listing.IsNull())
            {
                _logger.Log(
                   "ListingShareFailed",
                   new System.Collections.Generic.Dictionary<string, string>()
                   {
                        { "reason", "Null Listing" },
                        { "viewModel", viewModelSharedFrom }
                   }
                );
                return false;
            }
            var listingSummary = listing.ToListingSummary();
            return await Share(listingSummary, viewModelSharedFrom);
        }

        public async Task<bool> Share(Common.Models.Listings.ListingSummary listingSummary, string viewModelSharedFrom)
        {
            ViewModelSharedFrom = viewModelSharedFrom;
            // Set before the try so the catch can log even when reading the Id throws.
            var listingId = string.Empty;

            try
            {
                listingId = listingSummary.Id.ToString();
                var shareMessageFromListing = BuildShareMessageFromListing(listingSummary);
                // The builder returns an empty ShareMessage when any address part is missing. A
                // message not marked Successful ends the share with false and no log entry.
                if (!shareMessageFromListing.Successful)
                {
                    return false;
                }

                // Awaits the share request; an exception here or while building the message is
                // logged with the listing id and turns into false.
                await _share.RequestAsync(new Xamarin.Essentials.ShareTextRequest(shareMessageFromListing.Message, shareMessageFromListing.Title));
                _logger.Log(
                    "GeneratedListingShare",
                    new System.Collections.Generic.Dictionary<string, string>()
                    {
                        { "listingId", listingId },
                        { "viewModel", ViewModelSharedFrom }
                    }
                );
            }
            catch (Exception exception)
            {
                _logger.Error($"Failed to share listing: {listingId}", exception);
                return false;
            }

            return true;
        }

        private ShareMessage BuildShareMessageFromListing(Common.Models.Listings.ListingSummary listingSummary)
        {
            if (listingSummary.Id.ToString() == null
               || string.IsNullOrEmpty(listingSummary.Address)
               || string.IsNullOrEmpty(listingSummary.City)
               || string.IsNullOrEmpty(listingSummary.State)
               || string.IsNullOrEmpty(listingSummary.Zipcode))
            {
                return new ShareMessage();
            }

            var listingId = listingSummary.Id.ToString();
            // The title uses the readable address, e.g. "Two Words, Big Town, AB 12345", while the
            // link uses the slug form.
            var fullListingAddress = $"{listingSummary.Address}, {listingSummary.City}, {listingSummary.State} {listingSummary.Zipcode}";
            var formattedAddress = GetFormattedAddress(listingSummary.Address, listingSummary.City, listingSummary.State, listingSummary.Zipcode);
            // The link is the buy-site base, then /homes/, the listing id, the address slug and a
            // FromMobileApp=true query flag.
            var shareListingUrl = $"{CustomerApp.Helpers.ApiHelper.BuySiteUrl}/homes/{listingId}/{formattedAddress}?FromMobileApp=true";
            var shareMessageTitle = $"{AppResources.ListingDetailsPageShareMessageTitle}{fullListingAddress}";
            var shareMessageBody = $"{AppResources.ListingDetailsPageShareMessageBody}{shareListingUrl}";

            return new ShareMessage()
            {
                Message = shareMessageBody,
                Title = shareMessageTitle
            };
        }

        /// <summary>
        /// Builds the lower-case, hyphenated slug of the address. For example, street "Two Words",
        /// city "Big Town", state "AB" and zip "12345" give "two-words-big-town-ab-12345". Spaces
        /// inside each part become hyphens, and each part is joined to the next by one more hyphen.
        /// </summary>
        private string GetFormattedAddress(string streetAddress, string city, string state, string zipCode)
        {
            var fullAddress = new StringBuilder();

            fullAddress.Append($"{streetAddress?.Replace(" ", "-").ToLower()}-");
            fullAddress.Append($"{city?.Replace(" ", "-").ToLower()}-");
            fullAddress.Append($"{state?.Replace(" ", "-").ToLower()}-");
            fullAddress.Append(zipCode?.Replace(" ", "-").ToLower());

            return fullAddress.ToString();
        }
    }
}
