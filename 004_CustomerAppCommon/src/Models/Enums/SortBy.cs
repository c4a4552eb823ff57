using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    /// <summary>
    /// NewestListings shows as Time on Market; None at 0 is the default.
    /// </summary>
    public enum SortBy
    {
        [Display(Name = "None")]
        None = 0,
        [Display(Name = "Recommended")]
        Recommended = 1,
        [Display(Name = "Time on Market")]
        NewestListings = 2,
        [Display(Name = "Price (Low to High)")]
        LowestPrice = 3,
        [Display(Name = "Price (High to Low)")]
        HighestPrice = 4,
        [Display(Name = "Square Footage")]
        LargestSqFt = 5,
        [Display(Name = "Nearby")]
        Nearby = 6
    }
}
