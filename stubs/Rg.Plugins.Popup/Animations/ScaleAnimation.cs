// Stand-in for the popup-page package's scale animation.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Animations
{
    /// <summary>
    /// Slides and scales a popup in and out (settings only, as for <see cref="MoveAnimation"/>).
    /// </summary>
    public class ScaleAnimation : MoveAnimation
    {
        /// <summary>
        /// Scale the popup starts from when shown.
        /// </summary>
        public double ScaleIn { get; set; } = 0.8;

        /// <summary>
        /// Scale the popup ends at when hidden.
        /// </summary>
        public double ScaleOut { get; set; } = 0.8;

        /// <summary>
        /// Length of the show animation in milliseconds.
        /// </summary>
        public uint DurationIn { get; set; } = 200;

        /// <summary>
        /// Length of the hide animation in milliseconds.
        /// </summary>
        public uint DurationOut { get; set; } = 200;

        /// <summary>
        /// Easing of the show animation.
        /// </summary>
        public Easing EasingIn { get; set; } = Easing.Linear;

        /// <summary>
        /// Easing of the hide animation.
        /// </summary>
        public Easing EasingOut { get; set; } = Easing.Linear;

        /// <summary>
        /// Whether the dimmed background fades with the popup.
        /// </summary>
        public bool HasBackgroundAnimation { get; set; } = true;
    }
}
