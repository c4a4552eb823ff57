/*
 * Values run opposite to the scores in the labels. Excellent is 0 and shows "5 - Excellent",
 * VeryPoor is 4 and shows "1 - Very Poor", and DidNotFindTime is 5.
 */
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum Ratings
    {
        [Display(Name = "5 - Excellent")]
        Excellent = 0,
        [Display(Name = "4 - Good")]
        Good = 1,
        [Display(Name = "3 - Fair")]
        Fair = 2,
        [Display(Name = "2 - Poor")]
        Poor = 3,
        [Display(Name = "1 - Very Poor")]
        VeryPoor = 4,
        [Display(Name = "Did Not Find Time")]
        DidNotFindTime = 5
    }
}
