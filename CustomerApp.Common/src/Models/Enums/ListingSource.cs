/*
 * Where a listing comes from. Unknown is 0, the default value.
 */
namespace CustomerApp.Common.Models.Enums
{
    public enum ListingSource
    {
        Unknown = 0,
        Lanvilio = 1,
        Offercomp = 2
    }
}
