/*
 * Settings for the media wrapper: video length in seconds, the largest photo side in pixels, and
 * test-file mode.
 */
namespace Concrete.Mobile.Media
{
    public class MediaServiceOptions
    {
        public double VideoCameraRecordDurationSeconds { get; set; } = 10;
        public int MaxImageWidthHeight { get; set; }  = 1600;
        public bool ShouldUseMocks { get; set; }
    }
}
