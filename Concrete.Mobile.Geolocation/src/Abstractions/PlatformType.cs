namespace Concrete.Mobile.Geolocation.Abstractions
{
    /// <summary>
    /// The phone platform a service runs on.
    /// </summary>
    public enum PlatformType
    {
        Android,
        iOS
    }
}
