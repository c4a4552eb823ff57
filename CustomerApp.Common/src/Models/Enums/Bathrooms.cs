/*
 * Values are positions, not counts. TwoAndHalf is 3 and displays "2.5", and Three is 4 and
 * displays "3". Map a count through the Display name, not the number.
 */
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum Bathrooms
    {
        [Display(Name = "1")]
        One = 0,
        [Display(Name = "1.5")]
        OneAndHalf = 1,
        [Display(Name = "2")]
        Two = 2,
        [Display(Name = "2.5")]
        TwoAndHalf = 3,
        [Display(Name = "3")]
        Three = 4,
        [Display(Name = "3.5")]
        ThreeAndHalf = 5,
        [Display(Name = "4")]
        Four = 6,
        [Display(Name = "4.5")]
        FourAndHalf = 7,
        [Display(Name = "5")]
        Five = 8,
        /// <summary>
        /// FivePlus (9) comes before FiveAndHalf (10), so ordering by value puts "5+" ahead of 5.5
        /// and 6.
        /// </summary>
        [Display(Name = "5+")]
        FivePlus = 9,
        [Display(Name = "5.5")]
        FiveAndHalf = 10,
        [Display(Name = "6")]
        Six = 11,
        [Display(Name = "6.5")]
        SixAndHalf = 12,
        [Display(Name = "7+")]
        Other = 13
    }
}
