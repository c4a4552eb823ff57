/*
 * Kinds of media handled; Image shares Photo's value, so both select the photo paths.
 */
namespace Concrete.Mobile.Media
{
    public enum MediaType
    {
        Photo,
        Video,
        Image = Photo
    }
}
