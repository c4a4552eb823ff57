// Stand-in for the analytics service's error attachment.
namespace Microsoft.AppCenter.Crashes
{
    /// <summary>
    /// A text file sent along with an error.
    /// </summary>
    public class ErrorAttachmentLog
    {
        private ErrorAttachmentLog(string text, string fileName)
        {
            Text = text;
            FileName = fileName;
        }

        /// <summary>
        /// The file's text.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// The file's name.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// An attachment holding <paramref name="text"/> as <paramref name="fileName"/>.
        /// </summary>
        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName)
        {
            return new ErrorAttachmentLog(text, fileName);
        }
    }
}
