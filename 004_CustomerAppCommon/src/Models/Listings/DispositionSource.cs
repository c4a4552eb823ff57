namespace CustomerApp.Common.Models.Listings
{
    /// <summary>
    /// Same names and numbers as ListingSource.
    /// </summary>
    public enum DispositionSource
    {
        Unknown = 0,
        Lanvilio = 1,
        Offercomp = 2
    }
}
