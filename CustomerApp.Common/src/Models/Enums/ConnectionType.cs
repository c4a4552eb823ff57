namespace CustomerApp.Common.Models.Enums
{
    /// <summary>
    /// Offercomp is first, so default(ConnectionType) is Offercomp, not None.
    /// </summary>
    public enum ConnectionType
    {
        Offercomp,
        HelixEntity,
        None,
        MobileApp,
        WebApp
    }
}
