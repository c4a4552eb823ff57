/*
 * Pairs an image Url with a PhotoType string, as plain data.
 */
namespace CustomerApp.Common.Models
{
    public class ImageVerificationStep
    {
        public string Url { get; set; }
        public string PhotoType { get; set; }
    }
}
