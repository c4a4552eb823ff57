// Stand-in for the image loading package's SVG image view: a cached image whose sources may be
// SVG files.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    /// <summary>
    /// A <see cref="CachedImage"/> for SVG (and bitmap) sources such as "logo.svg".
    /// </summary>
    public class SvgCachedImage : CachedImage
    {
    }
}
