/*
 * Basement kinds with explicit values 0 to 3. Their Display names give the labels, so None reads
 * "No Basement".
 */
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum Basement
    {
        [Display(Name = "No Basement")]
        None = 0,
        [Display(Name = "Finished Basement")]
        Finished = 1,
        [Display(Name = "Unfinished Basement")]
        Unfinished = 2,
        [Display(Name = "Partially Finished Basement")]
        Partial = 3
    }
}
