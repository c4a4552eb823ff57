/*
 * Holds a share title and text. Successful needs a Title with non-whitespace content but only a
 * non-empty Message, so Title "Hi" with Message " " counts as successful while Title " " does not.
 */
namespace CustomerApp.Common.Models
{
    public class ShareMessage
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public bool Successful => !string.IsNullOrWhiteSpace(Title) && !string.IsNullOrEmpty(Message);
    }
}
