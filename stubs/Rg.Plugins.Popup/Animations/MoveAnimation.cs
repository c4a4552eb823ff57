// Stand-in for the popup-page package's slide animation.
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Interfaces.Animations;

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>
    /// Slides a popup in and out. The settings are kept for the page to read; the console shows
    /// popups without animating them.
    /// </summary>
    public class MoveAnimation : IPopupAnimation
    {
        /// <summary>
        /// Where the popup comes from.
        /// </summary>
        public MoveAnimationOptions PositionIn { get; set; }

        /// <summary>
        /// Where the popup goes to.
        /// </summary>
        public MoveAnimationOptions PositionOut { get; set; }
    }
}
