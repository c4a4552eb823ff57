/*
 * Describes one verification photo: optional photo and file types, content held as a string, and
 * status and failure reason text.
 */
namespace CustomerApp.Common.Models.CustomerVerification
{
    public class Photo
    {
        public PhotoType? PhotoType { get; set; }

        public FileType? FileType { get; set; }

        public string Content { get; set; }

        public string PhotoStatus { get; set; }

        public string PhotoFailureReason { get; set; }
    }
}
