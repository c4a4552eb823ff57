/*
 * Image presets. None (0) is the default and Map is 1.
 */
namespace CustomerApp.Common.Models
{
    public enum ImagePreset
    {
        None = 0,
        Map = 1
    }
}
