namespace CustomerApp
{
    /// <summary>
    /// The tab item badge of the tab resource dictionaries (Custom, Dot, IOS, Segmented): the UI
    /// kit's badge under the app's namespace.
    /// </summary>
    public class Badge : UXDivers.Grial.Badge
    {
    }
}
