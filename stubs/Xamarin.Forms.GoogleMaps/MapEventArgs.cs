// Stand-in for the maps control package's event arguments for camera idle and pin taps.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// Raised when the camera stops moving; carries where it stopped.
    /// </summary>
    public sealed class CameraIdledEventArgs : EventArgs
    {
        public CameraIdledEventArgs(CameraPosition position)
        {
            Position = position;
        }

        public CameraPosition Position { get; }
    }

    /// <summary>
    /// Raised when a pin is tapped. A handler that sets <see cref="Handled"/> stops the map from
    /// selecting the pin.
    /// </summary>
    public sealed class PinClickedEventArgs : EventArgs
    {
        public PinClickedEventArgs(Pin pin)
        {
            Pin = pin;
        }

        public Pin Pin { get; }

        public bool Handled { get; set; }
    }
}
