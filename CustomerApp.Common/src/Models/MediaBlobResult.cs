/*
 * Holds captured media bytes with their path, plus a media source and media type from
 * Concrete.Mobile.Media and an ICommand in NextCommand.
 */
using Concrete.Mobile.Media;
using System.Windows.Input;

namespace CustomerApp.Common.Models
{
    public class MediaBlobResult
    {
        public byte[] MediaBlob { get; set; }

        public string Path { get; set; }

        public MediaSource MediaSource { get; set; }

        public MediaType MediaType { get; set; }

        public ICommand NextCommand { get; set; }
    }
}
