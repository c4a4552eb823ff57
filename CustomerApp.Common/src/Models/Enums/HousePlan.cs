/*
 * House layouts valued 0 to 4, with Display labels. A plan with a basement is its own member, for
 * example OneStoryBasement = 3, labelled "1-Story with basement".
 */
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum HousePlan
    {
        [Display(Name = "1-Story")]
        OneStory = 0,
        [Display(Name = "2-Story")]
        TwoStory = 1,
        [Display(Name = "Tri-level")]
        TriLevel = 2,
        [Display(Name = "1-Story with basement")]
        OneStoryBasement = 3,
        [Display(Name = "2-Story with basement")]
        TwoStoryBasement = 4
    }
}
