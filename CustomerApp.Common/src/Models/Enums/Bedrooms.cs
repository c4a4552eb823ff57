/*
 * Values are positions, not counts. Three is 2 and displays "3", so a count read from a value is
 * one too low up to Six.
 */
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum Bedrooms
    {
        [Display(Name = "1")]
        One = 0,
        [Display(Name = "2")]
        Two = 1,
        [Display(Name = "3")]
        Three = 2,
        [Display(Name = "4")]
        Four = 3,
        [Display(Name = "5")]
        Five = 4,
        [Display(Name = "6")]
        Six = 5,
        /// <summary>
        /// SixPlus takes 6, which pushes Seven to 7, so from there on each value equals its count.
        /// </summary>
        [Display(Name = "6+")]
        SixPlus = 6,
        [Display(Name = "7")]
        Seven = 7,
        [Display(Name = "8")]
        Eight = 8,
        [Display(Name = "9")]
        Nine = 9,
        [Display(Name = "10+")]
        Other = 10
    }
}
