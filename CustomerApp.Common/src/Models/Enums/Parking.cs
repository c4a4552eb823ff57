/*
 * Parking kinds valued 0 to 6, each with a Display label. Garages hold 0 to 3, carports 4 and 5,
 * and Other is 6, so the value alone tells garage from carport.
 */
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum Parking
    {
        [Display(Name = "1-car Garage")]
        OneCarGarage = 0,
        [Display(Name = "2-car Garage")]
        TwoCarGarage = 1,
        [Display(Name = "3-car Garage")]
        ThreeCarGarage = 2,
        [Display(Name = "4-car Garage")]
        FourCarGarage = 3,
        [Display(Name = "1 Carport")]
        OneCarport = 4,
        [Display(Name = "2 Carport")]
        TwoCarport = 5,
        [Display(Name = "Other")]
        Other = 6

    }
}
