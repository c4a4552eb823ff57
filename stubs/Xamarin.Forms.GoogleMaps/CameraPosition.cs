// Stand-in for the maps control package's camera position (target and zoom level).
namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// Where the camera looks and how far in it is zoomed (0 shows the whole world across 256
    /// points; each level doubles the scale).
    /// </summary>
    public sealed class CameraPosition
    {
        public CameraPosition(Position target, double zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public Position Target { get; }

        public double Zoom { get; }
    }
}
