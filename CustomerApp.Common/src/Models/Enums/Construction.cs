/*
 * Three construction kinds valued 0 to 2, with Display names equal to the member names.
 */
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum Construction
    {
        [Display(Name = "Frame")]
        Frame = 0,
        [Display(Name = "Block")]
        Block = 1,
        [Display(Name = "Other")]
        Other = 2
    }
}
