// Stand-in for the popup-page package's animation positions.
namespace Rg.Plugins.Popup.Enums
{
    /// <summary>
    /// Where a popup slides in from and out to.
    /// </summary>
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}
