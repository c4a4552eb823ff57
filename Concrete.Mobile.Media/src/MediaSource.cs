/*
 * Names the two places media can come from: the camera or the album.
 */
namespace Concrete.Mobile.Media
{
    public enum MediaSource
    {
        Camera,
        Album
    }
}
