/*
 * Describes one photo category, with display helpers derived from its name and images.
 */
using System.Collections.Generic;
using System.Linq;
using CustomerApp.Common.Models.Enums;

namespace CustomerApp.Common.Models
{
    public class ImageCategory
    {
        public string Name { get; set; }

        public ImageCategoryFilter Filter { get; set; }

        public ImageCategories ImageCategoryEnum { get; set; }

        public int Order { get; set; }

        public string Description { get; set; }

        public bool Selected { get; set; }

        public string NameSlug
        {
            // Removes spaces and lower-cases with the current culture, e.g. "Front Yard" becomes
            // "frontyard"; a null Name gives null.
            get { return Name?.Replace(" ", "").ToLower(); }
        }

        public bool IsVisible { get; set; } = true;

        public string AutomationId
        {
            get { return Name; }
        }

        // getting the URL of the first image because we only want the first for the header.
        public string Image
        {
            // Underscores in the first image's URL become %5F; with Images null or empty, the
            // fixed placeholder address is returned instead.
            get { return Images?.FirstOrDefault()?.URL.Replace("_", "%5F") ?? "https://via.placeholder.com/30"; }
        }

        public IEnumerable<OfferRequestDetailsImage> Images { get; set; }

        public string PhotoCount
        {
            // Counts by enumerating Images, e.g. three images give "3 Photos"; null gives "0
            // Photos".
            get { return Images != null ? Images.Count().ToString() + " Photos" : "0 Photos"; }
        }
    }
}
