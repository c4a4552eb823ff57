/*
 * Bundles a toast's message with its background colour choice.
 */
using CustomerApp.Common.Models.Enums;

namespace CustomerApp.Common.Models
{
    public class ShowToastParams
    {
        public ToastBackgroundColor ToastBackgroundColor { get; set; }
        public string Message { get; set; }
    }
}
