/*
 * Roof kinds valued 0 to 3 with Display labels. For example, AsphaltCompositeShingles shows
 * "Asphalt/Composite Shingles".
 */
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum Roof
    {
        [Display(Name = "Tile")]
        Tile = 0,
        [Display(Name = "Asphalt/Composite Shingles")]
        AsphaltCompositeShingles = 1,
        [Display(Name = "Flat")]
        Flat = 2,
        [Display(Name = "Other")]
        Other = 3

    }
}
