/*
 * Property kinds numbered implicitly from SFD = 0 to UNK = 17, each labelled through its Display
 * name. Because the values are implicit, inserting a member shifts the value of every member after
 * it, for example moving UNK off 17. Use the member names as they stand; the label is the text to
 * show.
 */
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Models.Enums
{
    public enum PropertyType
    {
        [Display(Name = "Single-Family Detached")]
        SFD,
        [Display(Name = "Townhouse")]
        TH,
        [Display(Name = "Condo")]
        Condo,
        [Display(Name = "Other")]
        Other,
        [Display(Name = "Apartment Style Flat")]
        ASF,
        [Display(Name = "Commercial")]
        COM,
        [Display(Name = "Functional Farm")]
        FARM,
        [Display(Name = "Gemini Twin Home / Multi family")]
        GTH,
        [Display(Name = "Lot/Acres/Farms")]
        LOT,
        [Display(Name = "Loft Style Home")]
        LSH,
        [Display(Name = "Mixed-use")]
        MIX,
        [Display(Name = "Manufactured / Mobile Home")]
        MMH,
        [Display(Name = "Modular / Pre-Fab")]
        MPF,
        /// <summary>
        /// OTH (13) carries the same "Other" label as Other (3). The values stay distinct, so a
        /// lookup by label finds two members.
        /// </summary>
        [Display(Name = "Other")]
        OTH,
        [Display(Name = "Patio Garden Home")]
        PGH,
        [Display(Name = "Townhouse Home / Condo")]
        THH,
        [Display(Name = "RETIRED TownHouse Home ")]
        TTH,
        [Display(Name = "Unknown")]
        UNK,
    }
}
