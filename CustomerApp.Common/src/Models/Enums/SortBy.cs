/*
 * Sort orders with Display labels. Several aliases share a value; for example, Newest and
 * StartDate both equal NewestListings (2). Each alias repeats its target's label, so reading the
 * Display attribute by either name gives "Time on Market".
 */
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum SortBy
    {
        [Display(Name = "None")]
        None = 0,
        [Display(Name = "Recommended")]
        Recommended = 1,
        [Display(Name = "Time on Market")]
        NewestListings = 2,
        [Display(Name = "Price (Low to High)")]
        PriceAsc = 3,
        [Display(Name = "Price (High to Low)")]
        PriceDesc = 4,
        [Display(Name = "Square Footage")]
        FootageDesc = 5,
        [Display(Name = "Nearby")]
        Nearby = 6,

        // Other names the screens use for the same sorts; each carries its sort's display name.
        [Display(Name = "None")]
        Default = None,
        /// <summary>
        /// Perfect and MinReserve both equal None (0), so a stored 0 cannot tell which name was
        /// used, and ToString may return any of the four.
        /// </summary>
        [Display(Name = "None")]
        Perfect = None,
        [Display(Name = "None")]
        MinReserve = None,
        [Display(Name = "Recommended")]
        Featured = Recommended,
        [Display(Name = "Time on Market")]
        Newest = NewestListings,
        [Display(Name = "Time on Market")]
        StartDate = NewestListings,
        [Display(Name = "Nearby")]
        Distance = Nearby
    }
}
