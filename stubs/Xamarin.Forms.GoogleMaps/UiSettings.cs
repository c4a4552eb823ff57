// Stand-in for the maps control package's UI settings (which gestures and buttons the map offers).
namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// Which map gestures and built-in buttons are on.
    /// </summary>
    public class UiSettings
    {
        public bool CompassEnabled { get; set; } = true;

        public bool MapToolbarEnabled { get; set; } = true;

        public bool MyLocationButtonEnabled { get; set; }

        public bool RotateGesturesEnabled { get; set; } = true;

        public bool ScrollGesturesEnabled { get; set; } = true;

        public bool ZoomControlsEnabled { get; set; } = true;

        public bool ZoomGesturesEnabled { get; set; } = true;
    }
}
