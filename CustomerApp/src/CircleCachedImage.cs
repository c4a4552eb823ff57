using FFImageLoading.Forms;
using FFImageLoading.Transformations;

namespace CustomerApp
{
    /// <summary>
    /// A cached image cropped to a circle, e.g. a contact's photo.
    /// </summary>
    public class CircleCachedImage : CachedImage
    {
        public CircleCachedImage()
        {
            Transformations.Add(new CircleTransformation());
        }
    }
}
