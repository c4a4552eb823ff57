namespace CustomerApp.Common.Models.Listings
{
    /// <summary>
    /// The first three share names and numbers with ListingSource.
    /// </summary>
    public enum DispositionSource
    {
        Unknown = 0,
        Lanvilio = 1,
        Offercomp = 2,
        Crmls = 3,
        FollowMyHome = 4,
        BuyYourOwn = 5,
        Syberix = Offercomp,
        lanvilio = Lanvilio
    }
}
