/*
 * Interest levels with explicit values 0 to 2; their Display names supply the text shown.
 */
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum HomeInterests
    {
        [Display(Name = "Very Interested")]
        Interested = 0,
        [Display(Name = "Somewhat Interested")]
        Possibly = 1,
        [Display(Name = "Not Interested")]
        NotInterested = 2
    }
}
