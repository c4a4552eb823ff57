namespace CustomerApp.Common.Places
{
    /// <summary>
    /// The available place types.
    /// </summary>
    public enum PlaceType
    {
        /// <summary>
        /// All is 0, so an unset place type is All.
        /// </summary>
        All,
        Geocode,
        Address,
        Establishment,
        Regions,
        Cities,
        PostalCodes,

        // The kinds of place a picked result is, named as the search screen names them.
        ADDRESS = Address,
        CITY = Cities,
        ZIP = PostalCodes,
        POI = Establishment,
        NONE = All
    }
}
