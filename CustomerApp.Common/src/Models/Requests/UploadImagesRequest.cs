/*
 * Holds only a Key string for an image-upload request.
 */
namespace CustomerApp.Common.Models.Requests
{
    public class UploadImagesRequest
    {
        public string Key { get; set; }
    }
}
