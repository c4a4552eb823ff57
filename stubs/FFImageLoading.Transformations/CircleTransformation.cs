// Stand-in for the image loading package's circle crop transformation.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    /// <summary>
    /// Crops the image to a circle.
    /// </summary>
    public class CircleTransformation : ITransformation
    {
        public string Key => "CircleTransformation";
    }
}
