/*
 * Models a compact listing card whose data fields carry JSON names, plus a constructor that takes
 * every data field as an argument. Numeric fields are non-nullable, so absent values become 0 and
 * the formatted strings print 0 instead of blanks. DisplayPrice is computed on first read and
 * cached in a backing field. The two display flags start as true. Members marked JsonIgnore,
 * including the computed HasOpenHouse, ListingId, OpenHouseFormatted and FormattedStatus, are
 * never read from or written to JSON.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CustomerApp.Common.Extensions;
using CustomerApp.Common.Helpers;
using Newtonsoft.Json;

namespace CustomerApp.Common.Models.Listings
{
    public class ListingSummary
    {
        /// <summary>
        /// Backing field for DisplayPrice; it stays null until the first read or an explicit set.
        /// </summary>
        private string _DisplayPrice;

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("bath")]
        public double Bath { get; set; }
        /// <summary>
        /// Bath is printed with the invariant culture so its decimal point does not follow the
        /// device locale, e.g. 3 beds, 2.5 baths and 1800 footage give "3 bed 2.5 bath 1800 sqft".
        /// </summary>
        public string BedBathSqFeet => $"{Beds} bed {Bath.ToString(CultureInfo.InvariantCulture)} bath {Footage} sqft";

        [JsonProperty("beds")]
        public double Beds { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }
        /// <summary>
        /// Null parts print as empty text while the comma and space remain.
        /// </summary>
        public string CityStateZip => City + ", " + State + " " + Zipcode;

        [JsonProperty("coordinate")]
        public Coordinate Coordinate { get; set; }
        /// <summary>
        /// Falls back to a fixed placeholder image address only when Image is null; an empty string
        /// is kept as it is.
        /// </summary>
        public string DefaultImage => Image ?? "https://via.placeholder.com/500x600.png";

        /// <summary>
        /// The first read runs GetFormattedPrice on Price and stores the result, so later changes
        /// to Price do not refresh it. Assigning null makes the next read compute it again.
        /// </summary>
        public string DisplayPrice { get => _DisplayPrice ?? (_DisplayPrice = Price.GetFormattedPrice()); set => _DisplayPrice = value; }


        [JsonProperty("footage")]
        public int Footage { get; set; }

        public string FormattedBathrooms => $"{Bath.ToString(CultureInfo.InvariantCulture)} ba";
        public string FormattedBedrooms => Beds + " bd";
        public string FormattedFullAddress => Address + " " + CityStateZip;
        /// <summary>
        /// C0 gives whole currency in the current culture. Price is a double, so a missing price
        /// prints as a zero amount, not empty text.
        /// </summary>
        public string FormattedListPrice => $"{Price:C0}";
        public string FormattedSqFootage => Footage + " sqft";

        /// <summary>
        /// Both display flags start true on every instance; the constructor does not change them.
        /// </summary>
        public bool ShowFavoriteButton { get; set; } = true;
        public bool ShowInstantAccessButton { get; set; } = true;
        [JsonIgnore]
        public bool HasOpenHouse => !string.IsNullOrEmpty(OpenHouseFormatted);
        [JsonProperty("id")]
        public DispositionId Id { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("inGatedCommunity")]
        public bool IsInGatedCommunity { get; set; }

        [JsonProperty("isInstantAccess")]
        public bool IsInstantAccess { get; set; }
        [JsonProperty("listingDate")]
        public DateTime? ListingDate { get; set; }

        /// <summary>
        /// Null when IsNotNull reports that Id is not set; otherwise this is Id's string form.
        /// </summary>
        [JsonIgnore]
        public string ListingId => Id.IsNotNull() ? Id.ToString() : null;

        [JsonProperty("nextOpenHomeTime")]
        public OpenHomeTime NextOpenHomeTime { get; set; }

        [JsonProperty("openHomes")]
        public IEnumerable<OpenHome> OpenHomes { get; set; }


        /// <summary>
        /// Returns null when there is no next open home or either time is DateTime.MinValue.
        /// Otherwise it converts both times to local time and formats them like "Open House: 6/14,
        /// 1:00pm-3:00pm", with the AM/PM text lowercased.
        /// </summary>
        [JsonIgnore]
        public string OpenHouseFormatted
        {
            get
            {
                if (NextOpenHomeTime != null)
                {
                    if(NextOpenHomeTime.StartDateTime == DateTime.MinValue ||
                       NextOpenHomeTime.EndDateTime == DateTime.MinValue)
                        return null;

                    return $"Open House: {NextOpenHomeTime.StartDateTime.ToLocalTime():M/d}, {NextOpenHomeTime.StartDateTime.ToLocalTime().ToString("h:mmtt").ToLower()}-{NextOpenHomeTime.EndDateTime.ToLocalTime().ToString("h:mmtt").ToLower()}";
                }

                return null;
            }
        }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("propertyType")]
        public string PropertyType { get; set; }

        /// <summary>
        /// Rating, ShouldShowRatingAndTagsBar, Tags and UTourHomesGuid are marked JsonIgnore, so
        /// JSON never fills them and serialization leaves them out.
        /// </summary>
        [JsonIgnore]
        public int? Rating { get; set; }

        [JsonIgnore]
        public bool ShouldShowRatingAndTagsBar { get; set; }

        [JsonProperty("slug")]
        public string Slug { get; set; }

        [JsonProperty("source")]
        public DispositionSource Source { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonIgnore]
        public string FormattedStatus => Status.HumanizeString();
        [JsonIgnore]
        public IEnumerable<string> Tags { get; set; }
        [JsonProperty("zipcode")]
        public string Zipcode { get; set; }

        [JsonIgnore]
        public Guid? UTourHomesGuid { get; set; }

        /// <summary>
        /// Assigns each argument to its matching property one to one, with no validation. The
        /// openHomes and tags collections are stored as the references passed in, and
        /// uTourHomesGuid defaults to null.
        /// </summary>
        public ListingSummary(DispositionSource source,
            string address,
            double bath,
            double beds,
            string city,
            int footage,
            Coordinate coordinate,
            DispositionId id,
            string image,
            double price,
            string slug,
            string state,
            string status,
            string zipcode,
            bool isInstantAccess,
            bool isInGatedCommunity,
            IEnumerable<OpenHome> openHomes,
            OpenHomeTime nextOpenHomeTime,
            DateTime? listingDate,
            int? rating,
            IEnumerable<string> tags,
            Guid? uTourHomesGuid = default)
        {
            Source = source;
            Address = address;
            Bath = bath;
            Beds = beds;
            City = city;
            Footage = footage;
            Coordinate = coordinate;
            Id = id;
            Image = image;
            Price = price;
            Slug = slug;
            State = state;
            Status = status;
            Zipcode = zipcode;
            IsInstantAccess = isInstantAccess;
            IsInGatedCommunity = isInGatedCommunity;
            OpenHomes = openHomes;
            NextOpenHomeTime = nextOpenHomeTime;
            ListingDate = listingDate;
            Rating = rating;
            Tags = tags;
            UTourHomesGuid = uTourHomesGuid;
        }

    }

}
