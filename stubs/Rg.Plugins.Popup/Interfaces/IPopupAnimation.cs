// Stand-in for the popup-page package's animation contract.
namespace Rg.Plugins.Popup.Interfaces.Animations
{
    /// <summary>
    /// An animation a popup page runs when shown and hidden.
    /// </summary>
    public interface IPopupAnimation
    {
    }
}
