namespace CustomerApp.Common.Models.Enums
{
    /// <summary>
    /// None is last, so default(ConnectionType) is Offercomp, not None.
    /// </summary>
    public enum ConnectionType
    {
        Offercomp,
        HelixEntity,
        None
    }
}
